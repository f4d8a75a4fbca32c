/*
 * Exposes the base animation arguments through a public constructor and adds a shared default
 * duration.
 */
namespace Renderer.Animations
{
	public class Animation : AnimEventArgs
	{
		public Animation(int duration, int beginValue, int endValue, int startDelay)
			: base(duration, beginValue, endValue, startDelay)
		{ }
		public static readonly int DefaultDuration = 375;
	}
}
