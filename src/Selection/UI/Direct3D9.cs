using System;
using System.Runtime.InteropServices;

namespace Selection.UI
{
    /// <summary>
    /// Only the value passed to GetDeviceCaps is declared.
    /// </summary>
    internal enum D3DDEVTYPE
    {
        D3DDEVTYPE_HAL = 1
    }

    // Only the texture limits of the 304 bytes of the capabilities are read
    [StructLayout(LayoutKind.Explicit, Size = 304)]
    internal struct D3DCAPS9
    {
        /// <summary>
        /// These offsets must match the native layout; the fixed Size reserves the whole struct
        /// that the native call writes into.
        /// </summary>
        [FieldOffset(88)]
        public uint MaxTextureWidth;

        [FieldOffset(92)]
        public uint MaxTextureHeight;
    }

    // The methods up to GetDeviceCaps, in the order of the interface's vtable; the ones before it hold their places
    [ComImport]
    [Guid("81BDCBCA-64D4-426d-AE8D-AD0147F4275C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IDirect3D9
    {
        /// <summary>
        /// Placeholders that only hold their vtable slots; they are never called. Removing or
        /// reordering them would make later calls land on the wrong native method.
        /// </summary>
        void RegisterSoftwareDevice();

        [PreserveSig]
        int GetAdapterCount();

        void GetAdapterIdentifier();

        void GetAdapterModeCount();

        void EnumAdapterModes();

        void GetAdapterDisplayMode();

        void CheckDeviceType();

        void CheckDeviceFormat();

        void CheckDeviceMultiSampleType();

        void CheckDepthStencilMatch();

        void CheckDeviceFormatConversion();

        /// <summary>
        /// The slot position, not the name, picks the native method.
        /// </summary>
        void GetDeviceCaps(uint adapter, D3DDEVTYPE deviceType, ref D3DCAPS9 caps);
    }
}
