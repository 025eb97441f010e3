/*
 * One tick's input; in the tests, cursor is a screen fraction.
 */
using UnityEngine;

namespace Meldator.NeoRetroBox
{
	public class GameInput
	{
		public Vector2 cursor;
		public Vector2 joystick;
		public bool cursorPrimaryButton;
	}
}
