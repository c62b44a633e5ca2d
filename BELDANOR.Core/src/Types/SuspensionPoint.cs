/*
 * Mutable struct pairing a spline value with a position array that copies share.
 */
namespace BELDANOR.Core.Types
{
	public struct SuspensionPoint
	{
		public SuspensionPoint(float spline, float[] position)
		{
			Spline = spline;
			Position = position;
		}

		public float Spline { get; init; }
		public float[] Position { get; init; }
	}
}
