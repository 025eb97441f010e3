// Stands in for the Unity host: makes the content and the frame buffer, creates the fish game through FishGameData,
// ticks it once for each line of standard input and prints the last frame.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Meldator.NeoRetroBox;
using Meldator.NeoRetroBox.Fish;
using UnityEngine;

GameContent content = new GameContent();

if ( args.Length > 0 )
{
	LoadSheet( args[ 0 ], content.sprites );
}

if ( args.Length > 1 )
{
	LoadSheet( args[ 1 ], content.font );
}

FrameBuffer frameBuffer = new FrameBuffer( content.resolutionWidth, content.resolutionHeight );
FishGameData gameData = new FishGameData { content = content, frameBuffer = frameBuffer };
FishGameCode game = gameData.CreateGame( new GameParameters() );
game.StartGame();

string line;

while ( ( line = Console.ReadLine() ) != null )
{
	// Each line needs at least five numbers: joystick x and y, cursor x and y, then a button that
	// is down when nonzero; fewer throws. Invariant culture keeps the decimal point a dot.
	float[] values = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries ).Select( value => float.Parse( value, CultureInfo.InvariantCulture ) ).ToArray();
	game.Tick( new GameInput { joystick = new Vector2( values[ 0 ], values[ 1 ] ), cursor = new Vector2( values[ 2 ], values[ 3 ] ), cursorPrimaryButton = values[ 4 ] != 0 } );
}

game.StopGame();

for ( int y = 0; y < frameBuffer.height; y++ )
{
	Console.WriteLine( string.Concat( frameBuffer.pixels.Skip( y * frameBuffer.width ).Take( frameBuffer.width ).Select( pixel => pixel.ToString( "x" ) ) ) );
}

static void LoadSheet( string path, byte[] sheet )
{
	// Line breaks are dropped; each hex digit becomes one palette index, and a file with too few
	// digits throws.
	string digits = string.Concat( File.ReadAllLines( path ) );

	for ( int i = 0; i < sheet.Length; i++ )
	{
		sheet[ i ] = Convert.ToByte( digits[ i ].ToString(), 16 );
	}
}
