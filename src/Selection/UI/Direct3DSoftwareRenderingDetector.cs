/*
 * Reports whether the combined bounds of all monitors are larger than the biggest texture the
 * default adapter's Direct3D 9 hardware device allows. It creates a Direct3D 9 object from
 * d3d9.dll, reads the device capabilities, releases the COM object, and compares the sizes. Any
 * exception along the way gives false.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Selection.UI
{
    static class Direct3DSoftwareRenderingDetector
    {
        private static readonly UInt32 D3DADAPTER_DEFAULT = 0;
        private static readonly int SdkVersion = 32;


        [DllImport("d3d9.dll", EntryPoint = "Direct3DCreate9")]
        [return:MarshalAs(UnmanagedType.Interface)]
        private static extern IDirect3D9 Direct3DCreate9(int sdkVersion);
        

        public static bool IsSoftwareRenderingBetterThanHardwareRendering()
        {
            try
            {
                // Uses the bounding box of every screen, gaps included. Example: two 1920x1080
                // monitors side by side give 3840x1080.
                Size virtualSize = Enumerable.Aggregate(Enumerable.Select(Screen.AllScreens, screen => screen.Bounds), Rectangle.Union).Size;
                
                IDirect3D9 direct3D = Direct3DCreate9(SdkVersion);                

                D3DCAPS9 capabilities = new D3DCAPS9();
                try
                {
                    direct3D.GetDeviceCaps(D3DADAPTER_DEFAULT, D3DDEVTYPE.D3DDEVTYPE_HAL, ref capabilities);
                    int maxAdapters = direct3D.GetAdapterCount();
                }
                finally
                {
                    // The release is in a finally block, so the COM object is freed even when the
                    // capability query throws.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(direct3D);
                }

                // Either dimension being too large is enough to return true.
                bool nonSupportedVirtualScreenSize = virtualSize.Width > capabilities.MaxTextureWidth || virtualSize.Height > capabilities.MaxTextureHeight;

                return nonSupportedVirtualScreenSize;
            }
            catch (System.Exception)
            {
                // False means only that this check found no reason to prefer software rendering.
                return false;
            }
        }


    }
}
