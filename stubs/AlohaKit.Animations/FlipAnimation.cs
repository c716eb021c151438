// Stand-in for AlohaKit.Animations: the FlipAnimation type whose FlipDirection the app passes to its own Animations.Flip helper.
namespace AlohaKit.Animations
{
	public class FlipAnimation
	{
		/// <summary>Left and Right as in AlohaKit.</summary>
		public enum FlipDirection { Left, Right }
	}
}
