/*
 * Runs a small underwater scene with fish, bubbles and mines that scroll past, a hook steered by
 * the joystick, and a crosshair that follows the cursor. Reset fills three pools of decorations,
 * each with its own reset callback that picks a sprite, a start edge and a speed. Each Update
 * advances every pool and sends any item that leaves the screen back through that callback, so the
 * pools never grow or shrink. Draw paints the pools, fixed side sprites, the hook and its line,
 * the crosshair and the text, in that order.
 */
using System;
using UnityEngine;

namespace Meldator.NeoRetroBox.Fish
{
    public class FishGameCode : GameCode
    {
        /// <summary>
        /// Reference type, so the reset callbacks change the pooled item in place.
        /// </summary>
        private class MovingDecoration
        {
			public Vector2 position;
            public Vector2 velocity;
            public SpriteDef spriteDef;
            public bool flipX;
            public bool flipY;
        }


        /// <summary>
        /// Width and height are passed straight to Spr, so a fish def of width 2 is drawn wider
        /// than the others.
        /// </summary>
        private struct SpriteDef
        {
            public int spriteId;
            public int width;
            public int height;
            public SpriteDef( int spriteId, int width = 1, int height = 1 )
			{
				this.spriteId = spriteId;
                this.width = width;
                this.height = height;
			}
        }

		/// <summary>
		/// Cursor in pixels, rebuilt each frame from the normalised input cursor.
		/// </summary>
		private Vector2Int cursorPosition;
		private Vector2Int hookPosition;
        private const int HOOK_MOVESPEED = 1;
        private const int SHOOT_DURATION = 4;
        /// <summary>
        /// Frames left with the enlarged crosshair; SHOOT_DURATION is its start value.
        /// </summary>
        private int shootCounter;
        
        private const string GAMENAME = "FISH GAME";
        /// <summary>
        /// A fixed string; no score is kept or updated.
        /// </summary>
        private const string FAKESCORE = "SCORE: 1300";
        
        private MovingDecoration[] bubbles;
        private MovingDecoration[] fishes;
        private MovingDecoration[] mines;
        
        private const int HOOK_SPRITE       = 1;
        private const int CROSSHAIR_SPRITE  = 16;
        private int[] BUBBLE_SPRITE_IDS     = new int[] { 2, 3, 18, 19 };
        private SpriteDef[] FISH_DEFS       = new SpriteDef[] { new SpriteDef(5), new SpriteDef(6), new SpriteDef( 7, 2 ) };
        private SpriteDef[] MINE_DEFS       = new SpriteDef[] { new SpriteDef(33), new SpriteDef( 34, 2, 2 ) };

        private int frame15;
        private int frame30;
		
		public FishGameCode( GameParameters gameParameters, GameContent gameContent, FrameBuffer frameBuffer ) : base( gameParameters, gameContent, frameBuffer )
		{
		}

        protected override void Initialize()
        {
            Reset();
        }

        protected override void Reset()
        {
            base.Reset();

            // The hook starts at the screen centre on every reset.
            hookPosition.Set( gameContent.resolutionWidth / 2, gameContent.resolutionHeight / 2 );
            bubbles = CreateMovingDecorations( 20, ResetBubble );
            fishes  = CreateMovingDecorations( 5, ResetFish );
            mines   = CreateMovingDecorations( 2, ResetMine );
        }

        protected override void OnStartGame()
        {
        }

        protected override void OnStopGame()
        {
        }

        protected override void Update()
        {
            frame15 = frame % 15;
            frame30 = frame % 30;
            
			// input.cursor is scaled by the resolution, so 0.5 on a 128-wide screen gives x 64.
			cursorPosition.x = Mathf.RoundToInt( input.cursor.x * gameContent.resolutionWidth );
			cursorPosition.y = Mathf.RoundToInt( input.cursor.y * gameContent.resolutionHeight );
			
            hookPosition.x += Mathf.RoundToInt( input.joystick.x * HOOK_MOVESPEED );
			// Subtracted, so a positive joystick y lowers hookPosition.y.
			hookPosition.y -= Mathf.RoundToInt( input.joystick.y * HOOK_MOVESPEED );
            
            if ( input.cursorPrimaryButton )
            {
                // Holding the button sets the counter to 4 on every frame; the decrement below
                // runs in the same frame.
                shootCounter = SHOOT_DURATION;
            }

            // After a press the counter reads 3, 2 and then 1 on the next Draws, so the large
            // crosshair shows for three frames before the normal one returns.
            if ( shootCounter > 0 )
            {
                shootCounter--;
            }
            
            UpdateMovingDecorations( bubbles, ResetBubble );
            UpdateMovingDecorations( fishes, ResetFish );
            UpdateMovingDecorations( mines, ResetMine );
        }

        protected override void Draw()
        {
            Cls( 12 );

            // Later pools are drawn over earlier ones: mines sit on top of bubbles, and bubbles on
            // top of fish.
            DrawMovingDecorations( fishes );
            DrawMovingDecorations( bubbles );
            DrawMovingDecorations( mines );
            
            // The boolean is true on frames 16 to 29 of each 30-frame cycle, so these side sprites
            // swap their look twice per cycle.
            Spr( 4,  10, 112, frame30 > 15 );
            Spr( 20, 10, 120, frame30 > 15 );
            Spr( 4,  20, 96,  frame30 > 15 );
            Spr( 20, 20, 104, frame30 > 15 );
            Spr( 20, 20, 112, frame30 > 15 );
            Spr( 20, 20, 120, frame30 > 15 );
            // The mirrored group at x 90 and 100 passes an extra true.
            Spr( 4,  100, 112, frame30 > 15, true );
            Spr( 20, 100, 120, frame30 > 15, true );
            Spr( 4,  90, 96, frame30 > 15, true );
            Spr( 20, 90, 104, frame30 > 15, true );
            Spr( 20, 90, 112, frame30 > 15, true );
            Spr( 20, 90, 120, frame30 > 15, true );
            
            // The line runs from the hook up to y -1, so it always reaches past the top edge.
            Line( hookPosition.x + 4, hookPosition.y, hookPosition.x + 4, -1, 4 ); 
            Spr( HOOK_SPRITE, hookPosition.x, hookPosition.y );
			
            if ( shootCounter > 0 )
            {
                // This is offset by 8 rather than 4, so the larger crosshair stays centred on the
                // cursor.
                SSpr( cursorPosition.x - 8, cursorPosition.y - 8, 0, 8, 8, 8, CROSSHAIR_SPRITE, CROSSHAIR_SPRITE );
            }
            else
            {
                Spr( CROSSHAIR_SPRITE, cursorPosition.x - 4, cursorPosition.y - 4 );
            }
            
            
            Print( GAMENAME, 2, 2, 3, 1 );
            Print( FAKESCORE, 2, 12, 3 );
        }
        
        private void ResetBubble( MovingDecoration bubble )
        {
            bubble.spriteDef = new SpriteDef( BUBBLE_SPRITE_IDS[ UnityEngine.Random.Range( 0, BUBBLE_SPRITE_IDS.Length ) ] );
			// Bubbles spawn on the bottom edge at a random x; the int Range excludes the width
			// itself.
			bubble.position = new Vector2( UnityEngine.Random.Range( 0, gameContent.resolutionWidth ), gameContent.resolutionHeight );
			// A negative y velocity moves them upward by 0.2 to 0.6 pixels per frame.
			bubble.velocity = new Vector2( 0, UnityEngine.Random.Range( -0.2f, -0.6f ) );
        }
        
        private void ResetFish( MovingDecoration fish )
        {
            fish.spriteDef = FISH_DEFS[ UnityEngine.Random.Range( 0, FISH_DEFS.Length ) ];
            
            // The coin flip picks an edge: fish from the right swim left unflipped, and fish from
            // the left swim right flipped.
            if ( UnityEngine.Random.value < 0.5f )
            {
                // Spawning at width+10 or at -10 keeps a new fish inside the 16-pixel margin, so
                // it is not recycled at once.
                fish.position = new Vector2( gameContent.resolutionWidth + 10, UnityEngine.Random.Range( 0, gameContent.resolutionHeight ) );
                fish.velocity = new Vector2( UnityEngine.Random.Range( -2, -0.3f ), 0 );
                fish.flipX = false;
            }
            else
            {
                fish.position = new Vector2( -10, UnityEngine.Random.Range( 0, gameContent.resolutionHeight ) );
                fish.velocity = new Vector2( UnityEngine.Random.Range( 0.3f, 2 ), 0 );
                fish.flipX = true;
            }
        }
        
        private void ResetMine( MovingDecoration mine )
        {
            // Mines rise like bubbles but more slowly, at 0.2 to 0.4 pixels per frame.
            mine.spriteDef = MINE_DEFS[ UnityEngine.Random.Range( 0, MINE_DEFS.Length ) ];
            mine.position = new Vector2( UnityEngine.Random.Range( 0, gameContent.resolutionWidth ), gameContent.resolutionHeight );
            mine.velocity = new Vector2( 0, UnityEngine.Random.Range( -0.2f, -0.4f ) );
        }

        private MovingDecoration[] CreateMovingDecorations( int count, Action<MovingDecoration> resetMovingDecoration )
        {
			MovingDecoration[] movingDecorations = new MovingDecoration[ count ];

			for ( int i = 0; i < count; i++ )
			{
                MovingDecoration movingDecoration = new MovingDecoration();
				
                // Each item is set up by the same callback later used to respawn it.
                resetMovingDecoration( movingDecoration );
				
				movingDecorations[ i ] = movingDecoration;
			}
			
			return movingDecorations;
        }
        
        private void UpdateMovingDecorations( MovingDecoration[] movingDecorations, Action<MovingDecoration> resetMovingDecoration )
		{
			foreach ( MovingDecoration movingDecoration in movingDecorations )
			{
				movingDecoration.position += movingDecoration.velocity;
				
				// The 16-pixel margin lets sprites leave the screen fully before respawning; on a
				// 128-high screen, a bubble at 0.5 per frame is recycled after (128+16)/0.5 = 288
				// frames.
				if ( movingDecoration.position.x < -16 || movingDecoration.position.x > ( gameContent.resolutionWidth + 16 ) ||
					 movingDecoration.position.y < -16 || movingDecoration.position.y > ( gameContent.resolutionHeight + 16 ) )
				{
					resetMovingDecoration( movingDecoration );
				}
			}			
		}
		
		private void DrawMovingDecorations( MovingDecoration[] movingDecorations )
		{
			foreach ( MovingDecoration movingDecoration in movingDecorations )
			{
				Spr( movingDecoration.spriteDef.spriteId, movingDecoration.position.x, movingDecoration.position.y, movingDecoration.spriteDef.width, movingDecoration.spriteDef.height, movingDecoration.flipX, movingDecoration.flipY ); 
			}
		}
	}
}
