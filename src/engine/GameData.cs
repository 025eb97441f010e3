/*
 * Holds the content and frame buffer for subclasses; CreateGame returns whatever the subclass's
 * CreateInstance builds.
 */
namespace Meldator.NeoRetroBox
{
	public abstract class GameData< T > where T : GameCode
	{
		public GameContent content;
		public FrameBuffer frameBuffer;

		protected abstract T CreateInstance( GameParameters gameParameters );

		public T CreateGame( GameParameters gameParameters )
		{
			return CreateInstance( gameParameters );
		}
	}
}
