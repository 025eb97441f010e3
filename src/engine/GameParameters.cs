/*
 * Empty settings object passed to CreateGame; it carries no values.
 */
namespace Meldator.NeoRetroBox
{
	public class GameParameters
	{
	}
}
