/*
 * Base for retro-style games: StartGame runs Initialize then OnStartGame, and each Tick stores the
 * input, runs Update then Draw, then advances the frame counter. The drawing helpers write color
 * indices into the shared frame buffer. Sprites and glyphs are 8×8 cells taken from the 128×128
 * sprite and font sheets, index 0 is transparent, and every pixel is clipped to the screen in
 * Pset.
 */
using System;
using UnityEngine;

namespace Meldator.NeoRetroBox
{
	public abstract class GameCode
	{
		private const int CELL_SIZE = 8;
		private const int CELLS_PER_ROW = GameContent.SHEET_SIZE / CELL_SIZE;
		/// <summary>
		/// Sentinel meaning "keep each pixel's sheet color"; as Print's shadow default it means no
		/// shadow.
		/// </summary>
		private const int SHEET_COLORS = -1;

		protected readonly GameParameters gameParameters;
		protected readonly GameContent gameContent;
		protected readonly FrameBuffer frameBuffer;
		protected GameInput input;
		protected int frame;

		protected GameCode( GameParameters gameParameters, GameContent gameContent, FrameBuffer frameBuffer )
		{
			this.gameParameters = gameParameters;
			this.gameContent = gameContent;
			this.frameBuffer = frameBuffer;
		}

		protected abstract void Initialize();
		protected abstract void OnStartGame();
		protected abstract void OnStopGame();
		protected abstract void Update();
		protected abstract void Draw();

		protected virtual void Reset()
		{
			frame = 0;
		}

		public void StartGame()
		{
			Initialize();
			OnStartGame();
		}

		public void StopGame()
		{
			OnStopGame();
		}

		public void Tick( GameInput input )
		{
			this.input = input;
			Update();
			Draw();
			// Incremented after Draw, so the first tick's Update and Draw see frame 0.
			frame++;
		}

		protected void Cls( int color )
		{
			Array.Fill( frameBuffer.pixels, ( byte )color );
		}

		protected void Line( int x0, int y0, int x1, int y1, int color )
		{
			// Steps along the longer axis and rounds the other: (0,0) to (3,1) plots y 0, 0, 1, 1,
			// and equal endpoints plot one point.
			int steps = Math.Max( Math.Abs( x1 - x0 ), Math.Abs( y1 - y0 ) );

			for ( int i = 0; i <= steps; i++ )
			{
				float t = steps == 0 ? 0 : ( float )i / steps;
				Pset( Mathf.RoundToInt( x0 + ( x1 - x0 ) * t ), Mathf.RoundToInt( y0 + ( y1 - y0 ) * t ), color );
			}
		}

		protected void Spr( int id, float x, float y, bool flipX = false, bool flipY = false )
		{
			Spr( id, x, y, 1, 1, flipX, flipY );
		}

		protected void Spr( int id, float x, float y, int width, int height, bool flipX = false, bool flipY = false )
		{
			DrawCells( gameContent.sprites, id, width, height, Mathf.RoundToInt( x ), Mathf.RoundToInt( y ), flipX, flipY, SHEET_COLORS );
		}

		protected void SSpr( int x, int y, int sx, int sy, int sw, int sh, int dw, int dh )
		{
			Blit( gameContent.sprites, sx, sy, sw, sh, x, y, dw, dh, false, false, SHEET_COLORS );
		}

		/// <summary>
		/// The shadow goes first at (x+1, y+1) so the main text overwrites it; each character code
		/// is a font cell id, and characters advance 8 pixels.
		/// </summary>
		protected void Print( string text, int x, int y, int color, int shadowColor = SHEET_COLORS )
		{
			if ( shadowColor != SHEET_COLORS )
			{
				Print( text, x + 1, y + 1, shadowColor );
			}

			for ( int i = 0; i < text.Length; i++ )
			{
				DrawCells( gameContent.font, text[ i ], 1, 1, x + i * CELL_SIZE, y, false, false, color );
			}
		}

		private void DrawCells( byte[] sheet, int id, int width, int height, int x, int y, bool flipX, bool flipY, int color )
		{
			int w = width * CELL_SIZE;
			int h = height * CELL_SIZE;
			// Cells run 16 per row, so id 18 starts at sheet (16, 8).
			Blit( sheet, id % CELLS_PER_ROW * CELL_SIZE, id / CELLS_PER_ROW * CELL_SIZE, w, h, x, y, w, h, flipX, flipY, color );
		}

		private void Blit( byte[] sheet, int sx, int sy, int sw, int sh, int x, int y, int dw, int dh, bool flipX, bool flipY, int color )
		{
			for ( int dy = 0; dy < dh; dy++ )
			{
				for ( int dx = 0; dx < dw; dx++ )
				{
					// Nearest-neighbour scaling by integer division: sw 8 into dw 16 repeats each
					// source pixel twice; a flip mirrors the destination index before scaling.
					int px = sx + ( flipX ? dw - 1 - dx : dx ) * sw / dw;
					int py = sy + ( flipY ? dh - 1 - dy : dy ) * sh / dh;
					// The source rectangle must lie inside the sheet; only destination pixels are
					// clipped.
					byte index = sheet[ py * GameContent.SHEET_SIZE + px ];

					if ( index != 0 )
					{
						Pset( x + dx, y + dy, color == SHEET_COLORS ? index : color );
					}
				}
			}
		}

		private void Pset( int x, int y, int color )
		{
			if ( x >= 0 && x < frameBuffer.width && y >= 0 && y < frameBuffer.height )
			{
				frameBuffer.pixels[ y * frameBuffer.width + x ] = ( byte )color;
			}
		}
	}
}
