/*
 * Holds a 128×128 resolution and two 128×128 sheets with one color index per pixel.
 */
namespace Meldator.NeoRetroBox
{
	public class GameContent
	{
		public const int SHEET_SIZE = 128;

		public int resolutionWidth = 128;
		public int resolutionHeight = 128;
		public byte[] sprites = new byte[ SHEET_SIZE * SHEET_SIZE ];
		public byte[] font = new byte[ SHEET_SIZE * SHEET_SIZE ];
	}
}
