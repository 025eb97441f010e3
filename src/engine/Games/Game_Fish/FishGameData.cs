/*
 * Builds the fish game's code object from the inherited content and frame buffer.
 */
namespace Meldator.NeoRetroBox.Fish
{
	public class FishGameData : GameData< FishGameCode >
	{
		protected override FishGameCode CreateInstance( GameParameters gameParameters )
		{
			return new FishGameCode( gameParameters, content, frameBuffer );
		}
	}
}
