// Stand-in for WindowsMobile.Led.Vibration, the device's vibrator (driven through its notification LED):
// there is no vibrator here, so a short vibration does nothing visible.
namespace WindowsMobile.Led
{
    public class Vibration
    {
        /// <summary>Vibrates briefly (nothing to do here).</summary>
        public void ShortVibrate()
        {
        }
    }
}
