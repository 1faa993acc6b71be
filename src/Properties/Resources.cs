/*
 * Wraps the assembly's embedded Properties.Resources data in one lazily created ResourceManager
 * and hands out the led_driver image from it.
 */
namespace WindowsFormsApplication_AirSet.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// Typed access to Properties/Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("WindowsFormsApplication_AirSet.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap led_driver
        {
            // GetObject yields an object; the cast throws if the stored entry is not a Bitmap.
            get { return (Bitmap)ResourceManager.GetObject("led_driver"); }
        }
    }
}
