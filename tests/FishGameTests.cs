/*
 * Drives FishGameCode through Tick with hand-painted sheets and reads back the frame buffer. The
 * sheets start all zero, so only the cells a test paints are visible, each in its own color. xUnit
 * builds a new instance per test, so each test gets a fresh game.
 */
using System.Collections.Generic;
using System.Linq;
using Meldator.NeoRetroBox;
using Meldator.NeoRetroBox.Fish;
using UnityEngine;
using Xunit;

namespace Meldator.NeoRetroBox.Tests
{
	public class FishGameTests
	{
		private const int WATER = 12;
		private const int LINE = 4;

		private readonly GameContent content = new GameContent();
		private readonly FrameBuffer frameBuffer = new FrameBuffer( 128, 128 );
		private readonly FishGameCode game;

		public FishGameTests()
		{
			game = new FishGameData { content = content, frameBuffer = frameBuffer }.CreateGame( new GameParameters() );
			game.StartGame();
		}

		[Fact]
		public void StartShowsWaterHookAndLine()
		{
			FillCell( 1, 7 );
			Tick( 1, new GameInput() );

			Assert.Equal( ( 64, 64 ), Find( 7 ) );
			Assert.Equal( 64, Count( 7 ) );
			Assert.All( Enumerable.Range( 0, 64 ), y => Assert.Equal( LINE, Pixel( 68, y ) ) );
			Assert.Equal( 64, Count( LINE ) );
			// Water covers everything but the 64 hook and 64 line pixels, so empty cells draw
			// nothing.
			Assert.Equal( 128 * 128 - 128, Count( WATER ) );
		}

		[Fact]
		public void JoystickSteersHookRightAndUp()
		{
			FillCell( 1, 7 );
			Tick( 10, new GameInput { joystick = new Vector2( 1, 1 ) } );

			// Ten ticks of joystick (1, 1) move the hook one pixel per tick right and up, from
			// (64,64) to (74,54).
			Assert.Equal( ( 74, 54 ), Find( 7 ) );
			Assert.Equal( LINE, Pixel( 78, 0 ) );
		}

		[Fact]
		public void CrosshairFollowsCursorAndDoublesWhileShooting()
		{
			FillCell( 16, 9 );
			GameInput aim = new GameInput { cursor = new Vector2( 0.5f, 0.25f ) };
			Tick( 1, aim );
			// 0.5 × 128 = 64 and 0.25 × 128 = 32, each minus 4 to centre the 8×8 crosshair.
			Assert.Equal( ( 60, 28 ), Find( 9 ) );
			Assert.Equal( 64, Count( 9 ) );

			Tick( 1, new GameInput { cursor = aim.cursor, cursorPrimaryButton = true } );
			Assert.Equal( ( 56, 24 ), Find( 9 ) );
			// While shooting, the crosshair is 16×16 (256 pixels) around the same centre, and it
			// stays that size for two more frames.
			Assert.Equal( 256, Count( 9 ) );
			Tick( 2, aim );
			Assert.Equal( 256, Count( 9 ) );
			Tick( 1, aim );
			Assert.Equal( 64, Count( 9 ) );

			GameInput corner = new GameInput { cursor = new Vector2( 0, 1 ) };
			Tick( 1, corner );
			// Cursor (0, 1) centres the crosshair at (0, 128), so only a 4×4 corner shows;
			// doubled, an 8×8 corner shows.
			Assert.Equal( ( 0, 124 ), Find( 9 ) );
			Assert.Equal( 16, Count( 9 ) );
			Tick( 1, new GameInput { cursor = corner.cursor, cursorPrimaryButton = true } );
			Assert.Equal( ( 0, 120 ), Find( 9 ) );
			Assert.Equal( 64, Count( 9 ) );
		}

		[Fact]
		public void SeaFillsWithFishBubblesAndMinesOverSwayingSeaweed()
		{
			int[] cells = { 2, 3, 18, 19, 5, 6, 7, 8, 33, 34, 35, 50, 51 };
			int[] colors = { 1, 2, 3, 5, 6, 7, 8, 9, 10, 11, 13, 14, 15 };

			for ( int i = 0; i < cells.Length; i++ )
			{
				FillCell( cells[ i ], colors[ i ] );
			}

			// Only column 0 of cell 4 is painted, so the seaweed shows as one pixel column; it
			// moves from x 10 to x 17 between frames 15 and 16.
			FillCell( 4, LINE, 1 );
			HashSet< byte > seen = new HashSet< byte >();
			Tick( 16, new GameInput(), seen );
			Assert.Equal( LINE, Pixel( 10, 112 ) );
			Assert.NotEqual( LINE, Pixel( 17, 112 ) );
			Tick( 1, new GameInput(), seen );
			Assert.Equal( LINE, Pixel( 17, 112 ) );
			Assert.NotEqual( LINE, Pixel( 10, 112 ) );

			// Spawns are random, so ticking continues until every painted color has appeared,
			// capped at 6000 ticks.
			for ( int i = 0; i < 6000 && !colors.All( color => seen.Contains( ( byte )color ) ); i++ )
			{
				Tick( 1, new GameInput(), seen );
			}

			Assert.Subset( seen, colors.Select( color => ( byte )color ).ToHashSet() );
		}

		[Fact]
		public void TitleWithShadowAndScore()
		{
			for ( int c = '!'; c < 128; c++ )
			{
				// Gives each glyph from '!' up a single pixel at (c % 8, c / 8 % 8) in its cell;
				// for 'F' (70), cell (6, 4) puts it at sheet (54, 32).
				content.font[ ( c / 16 * 8 + c / 8 % 8 ) * GameContent.SHEET_SIZE + c % 16 * 8 + c % 8 ] = 1;
			}

			Tick( 1, new GameInput() );

			AssertText( "FISH GAME", 2, 2, 3 );
			AssertText( "FISH GAME", 3, 3, 1 );
			AssertText( "SCORE: 1300", 2, 12, 3 );
			// Eight shadow pixels, one per non-space title character, mean the score has no
			// shadow; 18 = 8 title + 10 score characters.
			Assert.Equal( 8, Count( 1 ) );
			Assert.Equal( 18, Count( 3 ) );
		}

		private void AssertText( string text, int x, int y, int color )
		{
			for ( int i = 0; i < text.Length; i++ )
			{
				if ( text[ i ] != ' ' )
				{
					Assert.Equal( color, Pixel( x + i * 8 + text[ i ] % 8, y + text[ i ] / 8 % 8 ) );
				}
			}
		}

		private void FillCell( int id, int color, int columns = 8 )
		{
			for ( int y = 0; y < 8; y++ )
			{
				for ( int x = 0; x < columns; x++ )
				{
					content.sprites[ ( id / 16 * 8 + y ) * GameContent.SHEET_SIZE + id % 16 * 8 + x ] = ( byte )color;
				}
			}
		}

		private void Tick( int frames, GameInput input, HashSet< byte > seen = null )
		{
			for ( int i = 0; i < frames; i++ )
			{
				game.Tick( input );
				seen?.UnionWith( frameBuffer.pixels );
			}
		}

		private int Pixel( int x, int y )
		{
			return frameBuffer.pixels[ y * frameBuffer.width + x ];
		}

		private int Count( int color )
		{
			return frameBuffer.pixels.Count( pixel => pixel == color );
		}

		private ( int, int ) Find( int color )
		{
			// First match in row order, so topmost then leftmost; a missing color gives (-1, 0).
			int i = System.Array.IndexOf( frameBuffer.pixels, ( byte )color );
			return ( i % frameBuffer.width, i / frameBuffer.width );
		}
	}
}
