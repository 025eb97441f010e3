/*
 * Screen of width × height color indices stored row by row, with pixel (x, y) at y * width + x.
 */
namespace Meldator.NeoRetroBox
{
	public class FrameBuffer
	{
		public readonly int width;
		public readonly int height;
		public readonly byte[] pixels;

		public FrameBuffer( int width, int height )
		{
			this.width = width;
			this.height = height;
			pixels = new byte[ width * height ];
		}
	}
}
