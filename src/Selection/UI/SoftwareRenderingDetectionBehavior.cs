/*
 * When the attached window is initialized, decides once whether the UI should take its
 * software-rendering path, and stores the answer in an inheritable attached bool that child
 * elements can read. The flag is true if any check passes: the static ForceDisable switch,
 * hardware acceleration turned off in the current user's registry, a terminal server session, a
 * WPF rendering tier below 2, a process-wide software render mode, a virtual screen too large for
 * Direct3D textures, four or more monitors, or at least three monitors with more than one above
 * 1920x1200.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Interop;

using Microsoft.Win32;

using RenderOptions = System.Windows.Media.RenderOptions;
using RenderCapability = System.Windows.Media.RenderCapability;
using System.Collections.Generic;

namespace Selection.UI
{
    class SoftwareRenderingDetectionBehavior : Behavior<System.Windows.Window>
    {
        public static readonly DependencyProperty SoftwareRenderingProperty = DependencyProperty.RegisterAttached("IsSoftwareRendering", typeof(bool), typeof(SoftwareRenderingDetectionBehavior), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender|FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// This switch is static, so it applies to every window. It only takes effect if it is set
        /// before a window's Initialized event.
        /// </summary>
        public static bool ForceDisable { get; set; } = false;

        public static void SetIsSoftwareRendering(UIElement element, bool value)
        {
            element.SetValue(SoftwareRenderingProperty, value);
        }

        public static bool GetIsSoftwareRendering(UIElement element)
        {            
            return (bool)element.GetValue(SoftwareRenderingProperty);
        }


        private void AssociatedObject_Initialized(object sender, EventArgs e)
        {            
            bool hasDisabledAcceleration = IsHardwareAccelerationDisabled();

            bool terminalServiceSession = System.Windows.Forms.SystemInformation.TerminalServerSession;
            // RenderCapability.Tier stores the tier in its high word, so tier 2 is 2 << 16 =
            // 0x20000. Tier 1 (0x10000) is below that and counts as having no pixel shader.
            bool noPixelShader = RenderCapability.Tier < (2 << 16);
            bool shouldUseWPFSoftwareRendering = RenderOptions.ProcessRenderMode == RenderMode.SoftwareOnly;
            bool shouldUseDirect3DSoftwareRendering = Direct3DSoftwareRenderingDetector.IsSoftwareRenderingBetterThanHardwareRendering();
            bool largeNumberOfMonitors = System.Windows.Forms.Screen.AllScreens.Length >= 4;

            // A monitor counts as large if it is wider than 1920 or taller than 1200. For example,
            // 2560x1440 counts and 1920x1200 does not.
            IEnumerable<System.Drawing.Rectangle> sizeOfAllLargeMonitors = System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(System.Windows.Forms.Screen.AllScreens, screen => screen.Bounds.Width > 1920 || screen.Bounds.Height > 1200), screen => screen.Bounds);
            // Example: three monitors, two of them 2560x1440, gives true. One large monitor out of
            // three gives false.
            bool largeSizeMonitors = System.Windows.Forms.Screen.AllScreens.Length >= 3 && System.Linq.Enumerable.Count(sizeOfAllLargeMonitors) > 1;

            // The non-short-circuit | means every check, including the Direct3D query, runs each
            // time.
            SetIsSoftwareRendering(AssociatedObject, ForceDisable | hasDisabledAcceleration | terminalServiceSession | noPixelShader | shouldUseWPFSoftwareRendering | shouldUseDirect3DSoftwareRendering | largeNumberOfMonitors | largeSizeMonitors);
        }

        /**
         * Hardware acceleration can be disabled through the Registry.
         * 
         * This is what we check for in this method.
         * 
         */
        private static bool IsHardwareAccelerationDisabled()
        {
            const int VALUE_FALSE = 0;

            int disableHWAcceleration;
            // A missing key or a missing value both read as 0, which means acceleration is on. Any
            // non-zero value means it is off.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Avalon.Graphics"))
                disableHWAcceleration = key != null ? (int)key.GetValue("DisableHWAcceleration", VALUE_FALSE) : VALUE_FALSE;            

            return disableHWAcceleration != VALUE_FALSE;
        }

        protected override void OnAttached()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            // If the behavior attaches after the window has already been initialized, this handler
            // never runs and the flag stays at its default of false.
            AssociatedObject.Initialized += AssociatedObject_Initialized;
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.Initialized -= AssociatedObject_Initialized;
        }
    }
}
