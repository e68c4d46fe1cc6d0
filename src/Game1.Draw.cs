/*
 * Renders one frame of the game and its HUD on top of a bloom pass. For one player, gameplay draws
 * sky, terrain, instanced models and the avatar in the full viewport; for two players it draws
 * them twice, into two viewports; during the intro it draws once from a shared camera. bloom.Draw
 * then composites the scene, and sprite batches add warnings, banners, control hints and names.
 * Outside gameplay the first existing menu screen draws instead. Later layers cover earlier ones:
 * start prompt, countdown, menu background or loading screen, pause menu, components and stats.
 * Several pulse and fade fields are advanced here once per drawn frame, and terrain loading is
 * stepped last.
 */
#region using

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

#endregion using

namespace AvatarPoser
{
	/// <summary>
	/// This is the main type for your game
	/// </summary>
	public partial class Game1 : Microsoft.Xna.Framework.Game
	{
		/// <summary>
		/// Draw reads many Game1 fields set elsewhere and also writes some: the players' texScale
		/// and texScaleDir, startSpotFade, the ready ripple values and currentStep all change here.
		/// Their animation speed therefore follows how often frames are drawn, not elapsed time.
		/// </summary>
		protected override void Draw(GameTime gameTime)
		{
			// Read before any drawing. Its only use is the LoadTerrain call at the very end of the
			// method.
			float totalS = (float)gameTime.ElapsedGameTime.TotalSeconds;

			// BeginDraw comes before the clear so that the scene below is drawn into the bloom
			// pass. The bloom.Draw calls further down composite it. HUD sprite batches drawn after
			// bloom.Draw are not bloomed.
			bloom.BeginDraw();

			// Depth is reset to 1.0, the far end of the depth range, so the first 3D draw of the
			// frame is never rejected by leftover depth. The stencil buffer is not part of the
			// clear.
			GraphicsDevice.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1.0f, 0);

			// Gameplay needs the physics world to exist, the start-spot choice to be over and the
			// menu to be done. Any other combination falls through to the menu screens in the
			// final else.
			if (bepu != null && isSelectingStartingSpot == false && menuDone == true)
			{
				// One player uses the full screen. Every other numPlayers value takes the
				// split-screen branch, which then needs both player slots filled.
				if (numPlayers == 1)
				{
					// Until the terrain reports loaded, no scene and no bloom composite are drawn
					// in this branch. While the terrain is loading, the loading-screen block near
					// the end makes its own bloom.Draw call.
					if (player[0] != null && gameTerrain != null && gameTerrain.isTerrainLoaded == true)
					{
						// A null introCamera means normal play, seen through physics camera 0
						// rather than the intro camera.
						if (introCamera == null)
						{
							// The viewport is set every frame because the split-screen branch and
							// the overlays further down change it.
							graphics.GraphicsDevice.Viewport = vpDefault;

							// With makePose set, sky and terrain are skipped, so the avatar is
							// drawn alone over the black clear.
							if (makePose == false)
							{
								//Sky
								sky.Draw(bepu.Camera[0].ViewMatrix, bepu.Camera[0].ProjectionMatrix);

								//Terrain
								gameTerrain.Draw(this.GraphicsDevice, bepu.Camera[0].ViewMatrix, bepu.Camera[0].WorldMatrix, bepu.Camera[0].ProjectionMatrix, 0);
								// Instanced models are drawn after the terrain and also receive
								// the camera position, which the other draws here do not.
								gameTerrain.DrawModelHardwareInstancing(this.GraphicsDevice, bepu.Camera[0].ViewMatrix, bepu.Camera[0].ProjectionMatrix, bepu.Camera[0].Position);
							}

							//Player
							if (hide == false)
							{
								// hide removes only the avatar; sky and terrain are still drawn.
								player[0].Draw(this.GraphicsDevice, gameTime, bepu.Camera[0].ViewMatrix, bepu.Camera[0].ProjectionMatrix);
							}
						}
						else
						{
							// The intro view ignores makePose and hide: sky, terrain and avatar
							// always draw, all with introCamera's matrices.
							graphics.GraphicsDevice.Viewport = vpDefault;

							//Sky
							sky.Draw(introCamera.ViewMatrix, introCamera.ProjectionMatrix);

							//Terrain
							gameTerrain.Draw(this.GraphicsDevice, introCamera.ViewMatrix, introCamera.WorldMatrix, introCamera.ProjectionMatrix, -1);
							gameTerrain.DrawModelHardwareInstancing(this.GraphicsDevice, introCamera.ViewMatrix, introCamera.ProjectionMatrix, introCamera.Position);

							//Player
							player[0].Draw(this.GraphicsDevice, gameTime, introCamera.ViewMatrix, introCamera.ProjectionMatrix);
						}

						// This is reached in both the intro and the normal view before the HUD
						// test, so intro frames are still composited even though they get no HUD.
						bloom.Draw(gameTime);

						// The whole HUD, including the warning, the level-complete banner and the
						// hints, is left out while the intro camera runs.
						if (introCamera == null)
						{
							//HUD
							spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

							// Only slot 0 is visited. The body still reads player[p], the same way
							// the two-player loop further down does.
							for (int p = 0; p < 1; p++)
							{
								// OutOfBoundsDistance is parsed only inside this gate. While
								// isHeadingOutOfBounds is set, it must hold a number that
								// float.Parse accepts in the current culture, or this frame
								// throws.
								if (player[p].isHeadingOutOfBounds == true && menuDone == true && player[p].isFinished == false && player[p].isDead == false && hasStartedLevel[p] == true && player[p].totalTime > 4.0f && isPaused == false)
								{
									if (numPlayers == 1)
									{
										// The warning fades in as the player nears the edge.
										// OutOfBoundsDistance 0 gives alpha 1.0, "5.0" gives 0.5,
										// and 10 or more clamps to 0. float.Parse needs the string
										// to hold a plain number.
										float texFade = MathHelper.Clamp((10.0f - float.Parse(player[p].OutOfBoundsDistance)) / 10.0f, 0.0f, 1.0f);
										// The warning graphic sits 250 pixels above screen centre
										// at full scale, placed by its texOutOfBoundsO origin.
										spriteBatch.Draw(texOutOfBounds, (vScreen / 2.0f) + new Vector2(0.0f, -250.0f), null, Color.White * texFade, 0.0f, texOutOfBoundsO, 1.0f, SpriteEffects.None, 0.0f);

										// The digits sit 65 pixels below the warning graphic; both
										// offsets are measured from screen centre.
										float yTex = -185.0f;

										// A 4-character distance such as "12.5" is drawn one glyph
										// per 25 pixels. The digits sit at -50 and -25, the dot at
										// 0 and the tenth at +25 from centre, so the dot stays in
										// the middle.
										if (player[p].OutOfBoundsDistance.Length == 4)
										{
											// This is the first of four slots. Each later slot
											// sets xTex again before its own switch.
											float xTex = -50.0f;

											// Each switch picks the glyph for one character. A
											// character with no case, such as a minus sign, leaves
											// its slot empty while the other slots still draw.
											switch (player[p].OutOfBoundsDistance.Substring(0, 1))
											{
												case "0":
													// Each glyph is drawn with its own origin field, so
													// xTex and yTex give where that origin lands, not
													// the glyph's top-left corner.
													spriteBatch.Draw(tex0, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "1":
													spriteBatch.Draw(tex1, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "2":
													spriteBatch.Draw(tex2, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "3":
													spriteBatch.Draw(tex3, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "4":
													spriteBatch.Draw(tex4, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "5":
													spriteBatch.Draw(tex5, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "6":
													spriteBatch.Draw(tex6, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "7":
													spriteBatch.Draw(tex7, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "8":
													spriteBatch.Draw(tex8, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "9":
													spriteBatch.Draw(tex9, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case ".":
													spriteBatch.Draw(texDot, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, 1.0f, SpriteEffects.None, 0.0f);
													break;
											}

											// The second character of the 4-character form is the
											// units digit. The dot case is kept so that any layout
											// of the string still draws.
											xTex = -25.0f;

											// For a value like 12.5 the fade above is clamped to
											// 0, so these glyphs are submitted fully transparent.
											// texFade is shared by all four slots.
											switch (player[p].OutOfBoundsDistance.Substring(1, 1))
											{
												case "0":
													spriteBatch.Draw(tex0, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "1":
													spriteBatch.Draw(tex1, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "2":
													spriteBatch.Draw(tex2, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "3":
													spriteBatch.Draw(tex3, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "4":
													spriteBatch.Draw(tex4, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "5":
													spriteBatch.Draw(tex5, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "6":
													spriteBatch.Draw(tex6, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "7":
													spriteBatch.Draw(tex7, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "8":
													spriteBatch.Draw(tex8, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "9":
													spriteBatch.Draw(tex9, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case ".":
													spriteBatch.Draw(texDot, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, 1.0f, SpriteEffects.None, 0.0f);
													break;
											}

											// xTex 0 puts this slot exactly on vScreen / 2
											// horizontally.
											xTex = 0.0f;

											// In the 4-character form only a dot is expected in
											// position 2, so other characters draw nothing there.
											switch (player[p].OutOfBoundsDistance.Substring(2, 1))
											{
												case ".":
													spriteBatch.Draw(texDot, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, 1.0f, SpriteEffects.None, 0.0f);
													break;
											}

											// The last slot holds the tenths digit, 25 pixels
											// right of centre.
											xTex = 25.0f;

											// Substring(3, 1) can't run past the end because
											// Length was checked as exactly 4 above.
											switch (player[p].OutOfBoundsDistance.Substring(3, 1))
											{
												case "0":
													spriteBatch.Draw(tex0, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "1":
													spriteBatch.Draw(tex1, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "2":
													spriteBatch.Draw(tex2, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "3":
													spriteBatch.Draw(tex3, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "4":
													spriteBatch.Draw(tex4, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "5":
													spriteBatch.Draw(tex5, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "6":
													spriteBatch.Draw(tex6, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "7":
													spriteBatch.Draw(tex7, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "8":
													spriteBatch.Draw(tex8, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "9":
													spriteBatch.Draw(tex9, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case ".":
													spriteBatch.Draw(texDot, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, 1.0f, SpriteEffects.None, 0.0f);
													break;
											}
										}

										// A 3-character distance such as "7.5" starts 25 pixels
										// further right than the 4-character form, which keeps the
										// dot at x = 0 in both layouts.
										if (player[p].OutOfBoundsDistance.Length == 3)
										{
											// Example "7.5": texFade = (10 − 7.5) / 10 = 0.25, so
											// 7 at −25, the dot at 0 and 5 at +25 all draw at
											// quarter opacity.
											float xTex = -25.0f;

											// Index 0 is the single integer digit in this form.
											switch (player[p].OutOfBoundsDistance.Substring(0, 1))
											{
												case "0":
													spriteBatch.Draw(tex0, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "1":
													spriteBatch.Draw(tex1, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "2":
													spriteBatch.Draw(tex2, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "3":
													spriteBatch.Draw(tex3, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "4":
													spriteBatch.Draw(tex4, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "5":
													spriteBatch.Draw(tex5, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "6":
													spriteBatch.Draw(tex6, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "7":
													spriteBatch.Draw(tex7, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "8":
													spriteBatch.Draw(tex8, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "9":
													spriteBatch.Draw(tex9, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case ".":
													spriteBatch.Draw(texDot, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, 1.0f, SpriteEffects.None, 0.0f);
													break;
											}

											xTex = 0.0f;

											// Index 1 is the separator in this form and is drawn
											// only when it is '.'.
											switch (player[p].OutOfBoundsDistance.Substring(1, 1))
											{
												case ".":
													spriteBatch.Draw(texDot, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, 1.0f, SpriteEffects.None, 0.0f);
													break;
											}

											// The tenths digit sits at +25, the same x as in the
											// four-character form.
											xTex = 25.0f;

											// Any length other than 3 or 4 skips every digit, so
											// only the warning graphic shows.
											switch (player[p].OutOfBoundsDistance.Substring(2, 1))
											{
												case "0":
													spriteBatch.Draw(tex0, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "1":
													spriteBatch.Draw(tex1, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "2":
													spriteBatch.Draw(tex2, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "3":
													spriteBatch.Draw(tex3, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "4":
													spriteBatch.Draw(tex4, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "5":
													spriteBatch.Draw(tex5, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "6":
													spriteBatch.Draw(tex6, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "7":
													spriteBatch.Draw(tex7, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "8":
													spriteBatch.Draw(tex8, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case "9":
													spriteBatch.Draw(tex9, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, 1.0f, SpriteEffects.None, 0.0f);
													break;
												case ".":
													spriteBatch.Draw(texDot, (vScreen / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, 1.0f, SpriteEffects.None, 0.0f);
													break;
											}
										}
									}
									else
									{
										// Same fade rule as the full-screen case. Here the widget
										// is centred on half the screen and drawn at 0.75 scale.
										float texFade = MathHelper.Clamp((10.0f - float.Parse(player[p].OutOfBoundsDistance)) / 10.0f, 0.0f, 1.0f);
										// Only the x spacing is scaled in this branch. The y
										// offsets −250 and −185 stay the same as at full size.
										spriteBatch.Draw(texOutOfBounds, (vScreenHalf / 2.0f) + new Vector2(0.0f, -250.0f), null, Color.White * texFade, 0.0f, texOutOfBoundsO, 0.75f, SpriteEffects.None, 0.0f);

										float yTex = -185.0f;
										// A local scale for this widget, separate from
										// player[p].texScale, which drives the pulsing banner.
										float texScale = 0.75f;

										if (player[p].OutOfBoundsDistance.Length == 4)
										{
											// Glyph spacing is multiplied by texScale so the
											// 0.75-scaled digits stay touching: -50 becomes -37.5
											// and 25 becomes 18.75.
											float xTex = -50.0f * texScale;

											// With "12.5", '1' lands at −37.5 and '2' at −18.75
											// from vScreenHalf / 2.
											switch (player[p].OutOfBoundsDistance.Substring(0, 1))
											{
												case "0":
													spriteBatch.Draw(tex0, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "1":
													spriteBatch.Draw(tex1, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "2":
													spriteBatch.Draw(tex2, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "3":
													spriteBatch.Draw(tex3, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "4":
													spriteBatch.Draw(tex4, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "5":
													spriteBatch.Draw(tex5, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "6":
													spriteBatch.Draw(tex6, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "7":
													spriteBatch.Draw(tex7, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "8":
													spriteBatch.Draw(tex8, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "9":
													spriteBatch.Draw(tex9, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, texScale, SpriteEffects.None, 0.0f);
													break;
												case ".":
													spriteBatch.Draw(texDot, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
													break;
											}

											// −25 × 0.75 = −18.75, one scaled step left of the dot
											// slot.
											xTex = -25.0f * texScale;

											switch (player[p].OutOfBoundsDistance.Substring(1, 1))
											{
												case "0":
													spriteBatch.Draw(tex0, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "1":
													spriteBatch.Draw(tex1, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "2":
													spriteBatch.Draw(tex2, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "3":
													spriteBatch.Draw(tex3, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "4":
													spriteBatch.Draw(tex4, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "5":
													spriteBatch.Draw(tex5, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "6":
													spriteBatch.Draw(tex6, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "7":
													spriteBatch.Draw(tex7, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "8":
													spriteBatch.Draw(tex8, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "9":
													spriteBatch.Draw(tex9, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, texScale, SpriteEffects.None, 0.0f);
													break;
												case ".":
													spriteBatch.Draw(texDot, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
													break;
											}

											// 0 × 0.75 stays 0, so the dot keeps the centre at any
											// scale.
											xTex = 0.0f * texScale;

											switch (player[p].OutOfBoundsDistance.Substring(2, 1))
											{
												case ".":
													spriteBatch.Draw(texDot, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
													break;
											}

											// 18.75 mirrors the second digit around the dot.
											xTex = 25.0f * texScale;

											switch (player[p].OutOfBoundsDistance.Substring(3, 1))
											{
												case "0":
													spriteBatch.Draw(tex0, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "1":
													spriteBatch.Draw(tex1, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "2":
													spriteBatch.Draw(tex2, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "3":
													spriteBatch.Draw(tex3, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "4":
													spriteBatch.Draw(tex4, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "5":
													spriteBatch.Draw(tex5, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "6":
													spriteBatch.Draw(tex6, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "7":
													spriteBatch.Draw(tex7, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "8":
													spriteBatch.Draw(tex8, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "9":
													spriteBatch.Draw(tex9, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, texScale, SpriteEffects.None, 0.0f);
													break;
												case ".":
													spriteBatch.Draw(texDot, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
													break;
											}
										}

										if (player[p].OutOfBoundsDistance.Length == 3)
										{
											// In the three-character form the integer digit starts
											// at −18.75, one scaled step left of the dot.
											float xTex = -25.0f * texScale;

											switch (player[p].OutOfBoundsDistance.Substring(0, 1))
											{
												case "0":
													spriteBatch.Draw(tex0, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "1":
													spriteBatch.Draw(tex1, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "2":
													spriteBatch.Draw(tex2, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "3":
													spriteBatch.Draw(tex3, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "4":
													spriteBatch.Draw(tex4, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "5":
													spriteBatch.Draw(tex5, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "6":
													spriteBatch.Draw(tex6, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "7":
													spriteBatch.Draw(tex7, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "8":
													spriteBatch.Draw(tex8, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "9":
													spriteBatch.Draw(tex9, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, texScale, SpriteEffects.None, 0.0f);
													break;
												case ".":
													spriteBatch.Draw(texDot, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
													break;
											}

											// The separator slot of the three-character form also
											// stays at x 0.
											xTex = 0.0f * texScale;

											switch (player[p].OutOfBoundsDistance.Substring(1, 1))
											{
												case ".":
													spriteBatch.Draw(texDot, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
													break;
											}

											// The tenths digit of "7.5" lands at +18.75.
											xTex = 25.0f * texScale;

											switch (player[p].OutOfBoundsDistance.Substring(2, 1))
											{
												case "0":
													spriteBatch.Draw(tex0, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "1":
													spriteBatch.Draw(tex1, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "2":
													spriteBatch.Draw(tex2, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "3":
													spriteBatch.Draw(tex3, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "4":
													spriteBatch.Draw(tex4, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "5":
													spriteBatch.Draw(tex5, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "6":
													spriteBatch.Draw(tex6, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "7":
													spriteBatch.Draw(tex7, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "8":
													spriteBatch.Draw(tex8, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, texScale, SpriteEffects.None, 0.0f);
													break;
												case "9":
													spriteBatch.Draw(tex9, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, texScale, SpriteEffects.None, 0.0f);
													break;
												case ".":
													spriteBatch.Draw(texDot, (vScreenHalf / 2.0f) + new Vector2(xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
													break;
											}
										}
									}
								}

								// The banner needs only isFinished, the menu to be done and no
								// pause. It is not gated on hide, makePose or death.
								if (numPlayers == 1 && menuDone == true && isPaused == false && player[p].isFinished == true)
								{
									// This is a pulse. Each frame the scale lerps 5% toward 1.0 or
									// toward 0.9. Lerp never reaches its target, so the direction
									// flips at 0.975 and 0.915 instead. From 0.9 the first step
									// gives 0.905. The speed depends on frame rate because it runs
									// per draw.
									if (player[p].texScaleDir == 1) { player[p].texScale = MathHelper.Lerp(player[p].texScale, 1.0f, 0.05f); }
									// A texScaleDir other than 1 or −1 leaves texScale unchanged,
									// so the banner stops pulsing at its current size.
									if (player[p].texScaleDir == -1) { player[p].texScale = MathHelper.Lerp(player[p].texScale, 0.9f, 0.05f); }
									// The direction checks run after the lerps, so a flip takes
									// effect on the next frame. The two thresholds are far enough
									// apart that one frame never flips twice.
									if (player[p].texScaleDir == 1 && player[p].texScale >= 0.975f) { player[p].texScaleDir = -1; }
									// From 0.975 heading to 0.9, each frame closes 5% of the gap:
									// 0.975 + (0.9 − 0.975) × 0.05 = 0.97125.
									if (player[p].texScaleDir == -1 && player[p].texScale <= 0.915f) { player[p].texScaleDir = 1; }

									// texScale is used both as alpha and as scale, so the banner
									// brightens as it grows.
									spriteBatch.Draw(texLevelComplete, (vScreen / 2.0f) + new Vector2(0.0f, -170.0f), null, Color.White * player[p].texScale, 0.0f, texLevelCompleteO, player[p].texScale, SpriteEffects.None, 0.0f);
								}

								// The control hints are anchored at the bottom-right corner of the
								// player's area. The offsets below are relative to this point.
								Vector2 controlPos;

								if (numPlayers == 1)
								{
									// vScreen acts as the bottom-right corner here, as vScreen / 2
									// acts as the centre above, so the anchor is 200 pixels left
									// and 180 up from that corner.
									controlPos = vScreen + new Vector2(-200.0f, -180.0f);
								}
								else
								{
									if (p == 0)
									{
										// The left player's anchor is 80 pixels left and 180 up
										// from vScreenHalf.
										controlPos = vScreenHalf + new Vector2(-80.0f, -180.0f);
									}
									else
									{
										// For the right-hand player, the half-screen anchor is
										// moved left by the gap between the screen edge and the
										// title-safe right edge.
										controlPos = (vScreenHalf - new Vector2(vScreen.X - rTitleSafe.Right, 0.0f)) + new Vector2(-80.0f, -180.0f);
									}
								}

								// Pose mode and hide suppress every control hint. The restart
								// countdown below is not inside this test.
								if (makePose == false && hide == false)
								{
									// Alive, unpaused players get the Y hint, plus the A hint
									// before finishing and the X hint after.
									if (player[p].isDead == false && isPaused == false)
									{
										// downTimeY of zero means Y is not being held, so the
										// normal hints show. Booster shows only while the level is
										// unfinished.
										if (downTimeY == 0.0f)
										{
											// The zero origin makes controlPos the button's
											// top-left corner, and the 0.4 scale draws it at 40%
											// of its size.
											spriteBatch.Draw(texButtonY, controlPos + new Vector2(0.0f, 0.0f), null, Color.White * player[p].hintFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
											// The label's right edge sits 20 pixels right of the
											// anchor because its x is its own width to the left.
											// It sits 33 pixels above the button's top.
											spriteBatch.Draw(texRestartLevel2, controlPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[p].hintFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

											if (player[p].isFinished == false)
											{
												// The A hint is also measured from controlPos,
												// vScreenHalf.X + 270 pixels to its left.
												spriteBatch.Draw(texButtonA, controlPos + new Vector2(-vScreenHalf.X - 270.0f, 0.0f), null, Color.White * player[p].hintFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
												spriteBatch.Draw(texBooster, controlPos + new Vector2(-vScreenHalf.X - 257.0f, -35.0f), null, Color.White * player[p].hintFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
											}
										}
										else
										{
											// While Y is held, the hint alpha is doubled and a
											// hold label is added.
											spriteBatch.Draw(texButtonY, controlPos + new Vector2(0.0f, 0.0f), null, Color.White * player[p].hintFade * 2.0f, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
											// Doubling makes the held hint stand out: hintFade 0.3
											// becomes an alpha of 0.6.
											spriteBatch.Draw(texRestartLevel2, controlPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[p].hintFade * 2.0f, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
											// Half the button's drawn width (Width × 0.4 / 2)
											// minus 2 puts the hold label's texHoldO origin near
											// the middle of the button, 25 pixels above its top.
											spriteBatch.Draw(texHold, controlPos + new Vector2(texButtonY.Width * 0.4f / 2.0f - 2.0f, -25.0f), null, Color.White * player[p].hintFade * 2.0f, 0.0f, texHoldO, 1.0f, SpriteEffects.None, 0.0f);
										}

										// After finishing, X and the exit label are added 50
										// pixels below the Y hint, whether or not Y is held.
										if (player[p].isFinished == true)
										{
											spriteBatch.Draw(texButtonX, controlPos + new Vector2(0.0f, 50.0f), null, Color.White * player[p].hintFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
											spriteBatch.Draw(texExitToMenu, controlPos + new Vector2(-texExitToMenu.Width + 24.0f, 15.0f), null, Color.White * player[p].hintFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
										}
									}

									// A dead player always sees both restart and exit in the plain
									// form, even while downTimeY counts.
									if (player[p].isDead == true && isPaused == false)
									{
										spriteBatch.Draw(texButtonY, controlPos + new Vector2(0.0f, 0.0f), null, Color.White * player[p].hintFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
										spriteBatch.Draw(texRestartLevel2, controlPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[p].hintFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

										spriteBatch.Draw(texButtonX, controlPos + new Vector2(0.0f, 50.0f), null, Color.White * player[p].hintFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
										spriteBatch.Draw(texExitToMenu, controlPos + new Vector2(-texExitToMenu.Width + 24.0f, 15.0f), null, Color.White * player[p].hintFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
									}
								}

								// The countdown is drawn whenever Y is held, outside the pose,
								// hide and death tests above.
								if (downTimeY > 0.0f)
								{
									// This is the time left on the 2-second hold. For example,
									// downTimeY 0.65 gives 1.35, which formats as "1.4", so s is
									// "1" and ms is "4". Index 0 and index 2 only line up while
									// sec has a single integer digit.
									float sec = 2.0f - downTimeY;

									// Index 1, the decimal separator, is never read, so it does
									// not matter whether the current culture formats it as '.' or
									// ','.
									string s = sec.ToString("0.0")[0].ToString();
									string ms = sec.ToString("0.0")[2].ToString();

									// A formatted character that is not a digit (the minus sign of a
									// hold just past 2 seconds) shows as 0. The switches below pick
									// the digit otherwise.
									Texture2D texSeconds = tex0;
									// Both textures start at tex0, so neither is null when it is
									// drawn below.
									Texture2D texMilliseconds = tex0;

									switch (s)
									{
										case "0":
											texSeconds = tex0;
											break;
										case "1":
											texSeconds = tex1;
											break;
										case "2":
											texSeconds = tex2;
											break;
										case "3":
											texSeconds = tex3;
											break;
										case "4":
											texSeconds = tex4;
											break;
										case "5":
											texSeconds = tex5;
											break;
										case "6":
											texSeconds = tex6;
											break;
										case "7":
											texSeconds = tex7;
											break;
										case "8":
											texSeconds = tex8;
											break;
										case "9":
											texSeconds = tex9;
											break;
									}

									switch (ms)
									{
										case "0":
											texMilliseconds = tex0;
											break;
										case "1":
											texMilliseconds = tex1;
											break;
										case "2":
											texMilliseconds = tex2;
											break;
										case "3":
											texMilliseconds = tex3;
											break;
										case "4":
											texMilliseconds = tex4;
											break;
										case "5":
											texMilliseconds = tex5;
											break;
										case "6":
											texMilliseconds = tex6;
											break;
										case "7":
											texMilliseconds = tex7;
											break;
										case "8":
											texMilliseconds = tex8;
											break;
										case "9":
											texMilliseconds = tex9;
											break;
									}

									// The countdown sits next to the Y button. Its position is
									// derived from the button's width at its 0.4 draw scale.
									Vector2 vTexTime = controlPos + new Vector2(texButtonY.Width * 0.4f / 2.0f - 33.0f, 28.0f);
									// All three pieces draw at half scale with a zero origin: the
									// dot 2 right and 7 up, the seconds 2 left, and the tenths 23
									// right and 2 up from vTexTime.
									spriteBatch.Draw(texDot, vTexTime + new Vector2(2.0f, -7.0f), null, Color.White * player[p].hintFade * 2.0f, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);
									spriteBatch.Draw(texSeconds, vTexTime + new Vector2(-2.0f, 0.0f), null, Color.White * player[p].hintFade * 2.0f, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);
									spriteBatch.Draw(texMilliseconds, vTexTime + new Vector2(23.0f, -2.0f), null, Color.White * player[p].hintFade * 2.0f, 0.0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0.0f);
								}
							}

							// This End pairs with the Begin at the start of the single-player HUD;
							// both sit inside the introCamera == null test.
							spriteBatch.End();
						}
					}
				}
				else if (player[0] != null && player[1] != null && gameTerrain != null && gameTerrain.isTerrainLoaded == true)
				{
					// In split screen each player's camera renders into its own viewport. The
					// intro camera instead renders both avatars into the full screen.
					if (introCamera == null)
					{
						//Sky/Terrain
						graphics.GraphicsDevice.Viewport = vpPlayer[0];

						// Each viewport gets its own full sky, terrain and model pass from its own
						// camera, so the scene is drawn twice per frame.
						sky.Draw(bepu.Camera[0].ViewMatrix, bepu.Camera[0].ProjectionMatrix);
						gameTerrain.Draw(this.GraphicsDevice, bepu.Camera[0].ViewMatrix, bepu.Camera[0].WorldMatrix, bepu.Camera[0].ProjectionMatrix, 0);
						gameTerrain.DrawModelHardwareInstancing(this.GraphicsDevice, bepu.Camera[0].ViewMatrix, bepu.Camera[0].ProjectionMatrix, bepu.Camera[0].Position);

						// Each view draws only its own player's avatar; player 1 never appears in
						// player 0's view.
						player[0].Draw(this.GraphicsDevice, gameTime, bepu.Camera[0].ViewMatrix, bepu.Camera[0].ProjectionMatrix);

						// Switching the viewport sends the next draws to player 1's area. The
						// clear at the top has already covered both areas.
						graphics.GraphicsDevice.Viewport = vpPlayer[1];

						sky.Draw(bepu.Camera[1].ViewMatrix, bepu.Camera[1].ProjectionMatrix);
						gameTerrain.Draw(this.GraphicsDevice, bepu.Camera[1].ViewMatrix, bepu.Camera[1].WorldMatrix, bepu.Camera[1].ProjectionMatrix, 1);
						gameTerrain.DrawModelHardwareInstancing(this.GraphicsDevice, bepu.Camera[1].ViewMatrix, bepu.Camera[1].ProjectionMatrix, bepu.Camera[1].Position);

						player[1].Draw(this.GraphicsDevice, gameTime, bepu.Camera[1].ViewMatrix, bepu.Camera[1].ProjectionMatrix);
					}
					else
					{
						//Sky/Terrain
						graphics.GraphicsDevice.Viewport = vpDefault;

						// The shared intro view uses the full viewport and a single pass.
						sky.Draw(introCamera.ViewMatrix, introCamera.ProjectionMatrix);
						// -1 is passed for the shared intro view, where 0 and 1 are passed for the
						// per-player cameras.
						gameTerrain.Draw(this.GraphicsDevice, introCamera.ViewMatrix, introCamera.WorldMatrix, introCamera.ProjectionMatrix, -1);
						gameTerrain.DrawModelHardwareInstancing(this.GraphicsDevice, introCamera.ViewMatrix, introCamera.ProjectionMatrix, introCamera.Position);

						// Both avatars use the intro camera's matrices, so they appear together in
						// one image.
						player[0].Draw(this.GraphicsDevice, gameTime, introCamera.ViewMatrix, introCamera.ProjectionMatrix);
						player[1].Draw(this.GraphicsDevice, gameTime, introCamera.ViewMatrix, introCamera.ProjectionMatrix);
					}

					// Called once after both viewports, not once per viewport.
					bloom.Draw(gameTime);

					if (introCamera == null)
					{
						//HUD
						graphics.GraphicsDevice.Viewport = vpDefault;

						// From here on the HUD uses absolute screen coordinates, because the
						// viewport was reset to vpDefault just above.
						spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

						// Both slots share one sprite batch. The loop draws only the out-of-bounds
						// warnings; banners and hints follow after it.
						for (int p = 0; p < 2; p++)
						{
							// The warning is held back during the first 4 seconds of a run, and
							// while the player is finished, dead, not yet started, or paused.
							if (player[p].isHeadingOutOfBounds == true && menuDone == true && player[p].isFinished == false && player[p].isDead == false && hasStartedLevel[p] == true && player[p].totalTime > 4.0f && isPaused == false)
							{
								// Parsed only while the warning gate holds, as in the
								// single-player branch.
								float texFade = MathHelper.Clamp((10.0f - float.Parse(player[p].OutOfBoundsDistance)) / 10.0f, 0.0f, 1.0f);
								// rTitleSafe.Width / 4 is integer division. It puts each warning
								// at the centre of the player's half of the title-safe area.
								if (p == 0) { spriteBatch.Draw(texOutOfBounds, new Vector2(vScreen.X / 2.0f - rTitleSafe.Width / 4, 130.0f), null, Color.White * texFade, 0.0f, texOutOfBoundsO, 0.75f, SpriteEffects.None, 0.0f); }
								else { spriteBatch.Draw(texOutOfBounds, new Vector2(vScreen.X / 2.0f + rTitleSafe.Width / 4, 130.0f), null, Color.White * texFade, 0.0f, texOutOfBoundsO, 0.75f, SpriteEffects.None, 0.0f); }

								// In split screen the digits use absolute screen coordinates: a
								// fixed y of 160, with x measured from each half's centre.
								float yTex = 160.0f;
								// The same 0.75 scale as the split-screen warning graphic.
								float texScale = 0.75f;
								float xTexStart;
								// Example: vScreen.X 1280 and rTitleSafe.Width 1000 give 1000 / 4
								// = 250, so x 390 for the left player and 890 for the right. Width
								// 1003 also gives 250, because the remainder is dropped.
								if (p == 0) { xTexStart = vScreen.X / 2.0f - rTitleSafe.Width / 4; }
								else { xTexStart = vScreen.X / 2.0f + rTitleSafe.Width / 4; }

								if (player[p].OutOfBoundsDistance.Length == 4)
								{
									// With "12.5" at xTexStart 390, the glyphs land at 352.5,
									// 371.25, 390 and 408.75.
									float xTex = -50.0f * texScale;

									switch (player[p].OutOfBoundsDistance.Substring(0, 1))
									{
										case "0":
											spriteBatch.Draw(tex0, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "1":
											spriteBatch.Draw(tex1, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "2":
											spriteBatch.Draw(tex2, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "3":
											spriteBatch.Draw(tex3, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "4":
											spriteBatch.Draw(tex4, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "5":
											spriteBatch.Draw(tex5, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "6":
											spriteBatch.Draw(tex6, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "7":
											spriteBatch.Draw(tex7, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "8":
											spriteBatch.Draw(tex8, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "9":
											spriteBatch.Draw(tex9, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, texScale, SpriteEffects.None, 0.0f);
											break;
										case ".":
											spriteBatch.Draw(texDot, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
											break;
									}

									xTex = -25.0f * texScale;

									switch (player[p].OutOfBoundsDistance.Substring(1, 1))
									{
										case "0":
											spriteBatch.Draw(tex0, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "1":
											spriteBatch.Draw(tex1, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "2":
											spriteBatch.Draw(tex2, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "3":
											spriteBatch.Draw(tex3, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "4":
											spriteBatch.Draw(tex4, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "5":
											spriteBatch.Draw(tex5, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "6":
											spriteBatch.Draw(tex6, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "7":
											spriteBatch.Draw(tex7, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "8":
											spriteBatch.Draw(tex8, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "9":
											spriteBatch.Draw(tex9, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, texScale, SpriteEffects.None, 0.0f);
											break;
										case ".":
											spriteBatch.Draw(texDot, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
											break;
									}

									// The dot slot is exactly xTexStart, the centre of the
									// player's half.
									xTex = 0.0f * texScale;

									switch (player[p].OutOfBoundsDistance.Substring(2, 1))
									{
										case ".":
											spriteBatch.Draw(texDot, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
											break;
									}

									xTex = 25.0f * texScale;

									switch (player[p].OutOfBoundsDistance.Substring(3, 1))
									{
										case "0":
											spriteBatch.Draw(tex0, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "1":
											spriteBatch.Draw(tex1, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "2":
											spriteBatch.Draw(tex2, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "3":
											spriteBatch.Draw(tex3, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "4":
											spriteBatch.Draw(tex4, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "5":
											spriteBatch.Draw(tex5, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "6":
											spriteBatch.Draw(tex6, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "7":
											spriteBatch.Draw(tex7, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "8":
											spriteBatch.Draw(tex8, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "9":
											spriteBatch.Draw(tex9, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, texScale, SpriteEffects.None, 0.0f);
											break;
										case ".":
											spriteBatch.Draw(texDot, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
											break;
									}
								}

								if (player[p].OutOfBoundsDistance.Length == 3)
								{
									// For "7.5" at xTexStart 890, the glyphs land at 871.25, 890
									// and 908.75.
									float xTex = -25.0f * texScale;

									switch (player[p].OutOfBoundsDistance.Substring(0, 1))
									{
										case "0":
											spriteBatch.Draw(tex0, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "1":
											spriteBatch.Draw(tex1, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "2":
											spriteBatch.Draw(tex2, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "3":
											spriteBatch.Draw(tex3, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "4":
											spriteBatch.Draw(tex4, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "5":
											spriteBatch.Draw(tex5, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "6":
											spriteBatch.Draw(tex6, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "7":
											spriteBatch.Draw(tex7, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "8":
											spriteBatch.Draw(tex8, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "9":
											spriteBatch.Draw(tex9, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, texScale, SpriteEffects.None, 0.0f);
											break;
										case ".":
											spriteBatch.Draw(texDot, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
											break;
									}

									xTex = 0.0f * texScale;

									switch (player[p].OutOfBoundsDistance.Substring(1, 1))
									{
										case ".":
											spriteBatch.Draw(texDot, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
											break;
									}

									xTex = 25.0f * texScale;

									switch (player[p].OutOfBoundsDistance.Substring(2, 1))
									{
										case "0":
											spriteBatch.Draw(tex0, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex0O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "1":
											spriteBatch.Draw(tex1, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex1O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "2":
											spriteBatch.Draw(tex2, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex2O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "3":
											spriteBatch.Draw(tex3, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex3O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "4":
											spriteBatch.Draw(tex4, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex4O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "5":
											spriteBatch.Draw(tex5, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex5O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "6":
											spriteBatch.Draw(tex6, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex6O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "7":
											spriteBatch.Draw(tex7, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex7O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "8":
											spriteBatch.Draw(tex8, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex8O, texScale, SpriteEffects.None, 0.0f);
											break;
										case "9":
											spriteBatch.Draw(tex9, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, tex9O, texScale, SpriteEffects.None, 0.0f);
											break;
										case ".":
											spriteBatch.Draw(texDot, new Vector2(xTexStart + xTex, yTex), null, Color.White * texFade, 0.0f, texDotO, texScale, SpriteEffects.None, 0.0f);
											break;
									}
								}
							}
						}

						// winner is 0 or 1 for the pulsing "you win" on that side. Any other
						// value, including -1, draws no banner.
						if (winner == 0)
						{
							// winner doubles as the player slot, so only the winner's texScale and
							// texScaleDir advance, using the same pulse rule as the single-player
							// banner.
							if (player[winner].texScaleDir == 1) { player[winner].texScale = MathHelper.Lerp(player[winner].texScale, 1.0f, 0.05f); }
							if (player[winner].texScaleDir == -1) { player[winner].texScale = MathHelper.Lerp(player[winner].texScale, 0.9f, 0.05f); }
							if (player[winner].texScaleDir == 1 && player[winner].texScale >= 0.975f) { player[winner].texScaleDir = -1; }
							if (player[winner].texScaleDir == -1 && player[winner].texScale <= 0.915f) { player[winner].texScaleDir = 1; }

							// texScale is both alpha and scale. x matches the left warning's
							// centre at title-safe width / 4, and y is 10 pixels below the
							// warning's 130.
							spriteBatch.Draw(texYouWin, new Vector2(vScreen.X / 2.0f - rTitleSafe.Width / 4, 140.0f), null, Color.White * player[winner].texScale, 0.0f, texYouWinO, player[winner].texScale, SpriteEffects.None, 0.0f);
						}
						else if (winner == 1)
						{
							if (player[winner].texScaleDir == 1) { player[winner].texScale = MathHelper.Lerp(player[winner].texScale, 1.0f, 0.05f); }
							if (player[winner].texScaleDir == -1) { player[winner].texScale = MathHelper.Lerp(player[winner].texScale, 0.9f, 0.05f); }
							if (player[winner].texScaleDir == 1 && player[winner].texScale >= 0.975f) { player[winner].texScaleDir = -1; }
							if (player[winner].texScaleDir == -1 && player[winner].texScale <= 0.915f) { player[winner].texScaleDir = 1; }

							// The right banner mirrors the left one at vScreen.X / 2 plus width /
							// 4.
							spriteBatch.Draw(texYouWin, new Vector2(vScreen.X / 2.0f + rTitleSafe.Width / 4, 140.0f), null, Color.White * player[winner].texScale, 0.0f, texYouWinO, player[winner].texScale, SpriteEffects.None, 0.0f);
						}

						// exitLevelPos is reused for both players. The left anchor is at
						// title-safe left + 30 and the right anchor is at title-safe right - 80,
						// both 100 above the bottom.
						Vector2 exitLevelPos;

						// The three winner branches below draw the same hints. Any winner value
						// other than 0, 1 or −1 draws no hints at all.
						if (winner == 0)
						{
							// downYPlayer names who is holding Y, and only that player gets the
							// hold label. -1 means neither player, so both hints are drawn plain.
							if (downYPlayer == 0)
							{
								// Example: rTitleSafe.Left 64 and Bottom 656 put the left anchor
								// at (94, 556).
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								// Each side's hints use that side's own yFade, whoever is holding.
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								// Left labels start 15 pixels right of the button anchor, where
								// right labels end near theirs instead.
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(15.0f, -33.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								// The hold label is invisible at yFade 0.4 and fully opaque at
								// 0.65 ((0.65 - 0.4) * 4 = 1).
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(-24.0f, -15.0f), null, Color.White * (player[0].yFade - 0.4f) * 4.0f, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0.0f);

								// exitLevelPos is set again before each side, so every pair of
								// draws uses the anchor assigned just above it.
								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								// The right-hand labels are right-aligned by subtracting their own
								// width, which mirrors the left side.
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downYPlayer == 1)
							{
								// When player 1 holds, the right side is submitted first. With
								// deferred sorting, later sprites cover earlier ones where they
								// overlap.
								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								// The right hold label is placed by its texHoldO origin at (17,
								// 15), where the left one uses a zero origin at (−24, −15).
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(17.0f, 15.0f), null, Color.White * (player[1].yFade - 0.4f) * 4.0f, 0.0f, texHoldO, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(15.0f, -33.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downYPlayer == -1)
							{
								// With no one holding, neither hold label is drawn, only the two
								// plain Y hints.
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(15.0f, -33.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}

							// The X/exit hints follow the same rule as Y: downXPlayer picks which
							// side shows the hold label, offset 40 pixels below the Y row.
							if (downXPlayer == 0)
							{
								// X hints use the same anchors as Y, with the button 40 pixels
								// lower and the label 7 below the anchor.
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(15.0f, 7.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								// Example: xFade 0.5 gives the hold label an alpha of (0.5 − 0.4)
								// × 4 = 0.4.
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(-24.0f, 25.0f), null, Color.White * (player[0].xFade - 0.4f) * 4.0f, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(-texExitToMenu.Width + 20.0f, 7.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downXPlayer == 1)
							{
								// Mirrors the downXPlayer == 0 case using player 1's xFade.
								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(-texExitToMenu.Width + 20.0f, 7.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								// This right-side X hold label sits 40 pixels below the Y one at
								// (17, 15).
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(17.0f, 55.0f), null, Color.White * (player[1].xFade - 0.4f) * 4.0f, 0.0f, texHoldO, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(15.0f, 7.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downXPlayer == -1)
							{
								// No hold label for X when no one is holding it.
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(15.0f, 7.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(-texExitToMenu.Width + 20.0f, 7.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
						}
						else if (winner == 1)
						{
							// The same hint layout as winner 0; the winner value only changes
							// which banner pulses above.
							if (downYPlayer == 0)
							{
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(15.0f, -33.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(-24.0f, -15.0f), null, Color.White * (player[0].yFade - 0.4f) * 4.0f, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downYPlayer == 1)
							{
								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(17.0f, 15.0f), null, Color.White * (player[1].yFade - 0.4f) * 4.0f, 0.0f, texHoldO, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(15.0f, -33.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downYPlayer == -1)
							{
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(15.0f, -33.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}

							if (downXPlayer == 0)
							{
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(15.0f, 7.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(-24.0f, 25.0f), null, Color.White * (player[0].xFade - 0.4f) * 4.0f, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(-texExitToMenu.Width + 20.0f, 7.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downXPlayer == 1)
							{
								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(-texExitToMenu.Width + 20.0f, 7.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(17.0f, 55.0f), null, Color.White * (player[1].xFade - 0.4f) * 4.0f, 0.0f, texHoldO, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(15.0f, 7.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downXPlayer == -1)
							{
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(15.0f, 7.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(-texExitToMenu.Width + 20.0f, 7.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
						}
						else if (winner == -1)
						{
							// The no-winner case still gets the full Y and X hints.
							if (downYPlayer == 0)
							{
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(15.0f, -33.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(-24.0f, -15.0f), null, Color.White * (player[0].yFade - 0.4f) * 4.0f, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downYPlayer == 1)
							{
								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(17.0f, 15.0f), null, Color.White * (player[1].yFade - 0.4f) * 4.0f, 0.0f, texHoldO, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(15.0f, -33.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downYPlayer == -1)
							{
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(15.0f, -33.0f), null, Color.White * player[0].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonY, exitLevelPos + new Vector2(0.0f, 0.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texRestartLevel2, exitLevelPos + new Vector2(-texRestartLevel2.Width + 20.0f, -33.0f), null, Color.White * player[1].yFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}

							if (downXPlayer == 0)
							{
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(15.0f, 7.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(-24.0f, 25.0f), null, Color.White * (player[0].xFade - 0.4f) * 4.0f, 0.0f, Vector2.Zero, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(-texExitToMenu.Width + 20.0f, 7.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downXPlayer == 1)
							{
								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(-texExitToMenu.Width + 20.0f, 7.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texHold, exitLevelPos + new Vector2(17.0f, 55.0f), null, Color.White * (player[1].xFade - 0.4f) * 4.0f, 0.0f, texHoldO, 0.6f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(15.0f, 7.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
							else if (downXPlayer == -1)
							{
								exitLevelPos = new Vector2(rTitleSafe.Left + 30.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(15.0f, 7.0f), null, Color.White * player[0].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);

								exitLevelPos = new Vector2(rTitleSafe.Right - 80.0f, rTitleSafe.Bottom - 100.0f);
								spriteBatch.Draw(texButtonX, exitLevelPos + new Vector2(0.0f, 40.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 0.4f, SpriteEffects.None, 0.0f);
								spriteBatch.Draw(texExitToMenu, exitLevelPos + new Vector2(-texExitToMenu.Width + 20.0f, 7.0f), null, Color.White * player[1].xFade, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
							}
						}

						// Closes the split-screen HUD batch, which holds the warnings, banners and
						// hints.
						spriteBatch.End();
					}
				}
			}
			else
			{
				// When gameplay is not shown, only the first non-null screen is drawn, in this
				// priority order. If none exists, only bloom is composited.
				if (splashScreens != null) { graphics.GraphicsDevice.Viewport = vpDefault; splashScreens.Draw(GraphicsDevice, spriteBatch, gameTime); }
				else if (titleScreen != null) { graphics.GraphicsDevice.Viewport = vpDefault; titleScreen.Draw(GraphicsDevice, spriteBatch, gameTime); }
				else if (menuScreen != null) { graphics.GraphicsDevice.Viewport = vpDefault; menuScreen.Draw(GraphicsDevice, spriteBatch, gameTime); }
				else if (controlsScreen != null) { graphics.GraphicsDevice.Viewport = vpDefault; controlsScreen.Draw(GraphicsDevice, spriteBatch, gameTime); }
				else if (exitScreen != null) { graphics.GraphicsDevice.Viewport = vpDefault; exitScreen.Draw(GraphicsDevice, spriteBatch, gameTime); }
				else if (levelSelectScreen != null) { graphics.GraphicsDevice.Viewport = vpDefault; levelSelectScreen.Draw(GraphicsDevice, spriteBatch, gameTime); }
				else { bloom.Draw(gameTime); }
			}

			// This debug overlay marks the title-safe area and the screen centre lines. It assumes
			// a 1280x720 back buffer.
			if (drawSafeArea == true)
			{
				// The overlay resets to the full viewport so it spans the whole back buffer,
				// whichever branch ran before.
				graphics.GraphicsDevice.Viewport = vpDefault;

				// The default Begin uses deferred sorting, so the layer depths below do not change
				// the drawing order.
				spriteBatch.Begin();

				// texWhite is stretched over rTitleSafe with a low-alpha tint to mark the
				// title-safe area.
				spriteBatch.Draw(texWhite, rTitleSafe, null, new Color(0.0f, 0.0f, 0.1f, 0.1f), 0.0f, Vector2.Zero, SpriteEffects.None, 1.0f);

				// Scale (5, 720) stretches texWhite into a vertical bar starting at x 640; for a
				// 1-pixel texture it is 5 by 720 pixels.
				if (numPlayers == 1) { spriteBatch.Draw(texWhite, new Vector2(1280.0f / 2.0f - 0, 0), null, new Color(1.0f, 1.0f, 1.0f, 0.75f), 0.0f, Vector2.Zero, new Vector2(5, 720), SpriteEffects.None, 0.0f); }
				else
				{
					// Here the quarter width uses float division, so with width 1001 these bars
					// sit at 640 ± 250.25, while the HUD uses 250.
					spriteBatch.Draw(texWhite, new Vector2(1280.0f / 2.0f - rTitleSafe.Width / 4.0f, 0), null, new Color(1.0f, 1.0f, 1.0f, 0.75f), 0.0f, Vector2.Zero, new Vector2(5, 720), SpriteEffects.None, 0.0f);
					spriteBatch.Draw(texWhite, new Vector2(1280.0f / 2.0f + rTitleSafe.Width / 4.0f, 0), null, new Color(1.0f, 1.0f, 1.0f, 0.75f), 0.0f, Vector2.Zero, new Vector2(5, 720), SpriteEffects.None, 0.0f);
				}
				// A full-width horizontal bar at y 360.
				spriteBatch.Draw(texWhite, new Vector2(0, 720.0f / 2.0f), null, new Color(1.0f, 1.0f, 1.0f, 0.75f), 0.0f, Vector2.Zero, new Vector2(1280, 5), SpriteEffects.None, 0.0f);

				spriteBatch.End();
			}

			// Player names are drawn after everything above, so they sit on top of the HUD. They
			// are hidden during the intro camera.
			if (menuDone == true && introCamera == null && hide == false)
			{
				//Name/Gamertag display
				graphics.GraphicsDevice.Viewport = vpDefault;

				// Names get their own batch after the HUD and the overlay, so no earlier sprite
				// covers them.
				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

				// fade scales the text alpha and fade2 the picture alpha; both are fixed at 0.85
				// here.
				float fade = 0.85f;
				float fade2 = 0.85f;

				// Each side checks its player slot and then its avatar entry, so a missing avatar
				// only skips that name.
				if (player[0] != null)
				{
					// avatars is indexed by the controller's PlayerIndex as an int, not by the
					// player slot.
					if (avatars[(int)player[0].playerIndex] != null)
					{
						// With a picture, the name moves right by the picture width plus 10
						// pixels.
						if (avatars[(int)player[0].playerIndex].hasPicture == true)
						{
							// The blue copy is drawn 2 pixels down and right first, which makes it
							// a drop shadow under the white text.
							spriteBatch.DrawString(sfGamerTag, avatars[(int)player[0].playerIndex].playerName, new Vector2(rTitleSafe.Left + 2.0f + avatars[(int)player[0].playerIndex].texPicture.Width + 10, rTitleSafe.Top + 2.0f), new Color(0.0f, 0.0f, 1.0f, 0.8f * fade));
							// The white copy at offset 0 covers the blue copy drawn first at +2.
							spriteBatch.DrawString(sfGamerTag, avatars[(int)player[0].playerIndex].playerName, new Vector2(rTitleSafe.Left + 0.0f + avatars[(int)player[0].playerIndex].texPicture.Width + 10, rTitleSafe.Top + 0.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f * fade));
							// The picture is drawn last, at the title-safe top-left, with its
							// alpha from fade2.
							spriteBatch.Draw(avatars[(int)player[0].playerIndex].texPicture, new Vector2(rTitleSafe.Left, rTitleSafe.Top), new Color(1.0f, 1.0f, 1.0f, 1.0f * fade2));
						}
						else
						{
							// Without a picture, the name starts at the title-safe corner itself.
							spriteBatch.DrawString(sfGamerTag, avatars[(int)player[0].playerIndex].playerName, new Vector2(rTitleSafe.Left + 2.0f, rTitleSafe.Top + 2.0f), new Color(0.0f, 0.0f, 1.0f, 0.8f * fade));
							spriteBatch.DrawString(sfGamerTag, avatars[(int)player[0].playerIndex].playerName, new Vector2(rTitleSafe.Left + 0.0f, rTitleSafe.Top + 0.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f * fade));
						}
					}
				}

				if (player[1] != null)
				{
					// playerIndex[1] and player[1].playerIndex are both used here as the index for
					// the second player's avatar.
					if (avatars[(int)playerIndex[1]] != null)
					{
						if (avatars[(int)player[1].playerIndex].hasPicture == true)
						{
							// The second name is right-aligned: the measured string width, the
							// picture width and a 10-pixel gap are subtracted from the title-safe
							// right edge.
							spriteBatch.DrawString(sfGamerTag, avatars[(int)playerIndex[1]].playerName, new Vector2(rTitleSafe.Right - avatars[(int)player[1].playerIndex].texPicture.Width - sfGamerTag.MeasureString(avatars[(int)playerIndex[1]].playerName).X - 10, rTitleSafe.Top + 2.0f), new Color(0.0f, 0.0f, 1.0f, 0.8f * fade));
							// The white copy is 2 pixels left of and 2 pixels above the blue one,
							// so the shadow still falls down and to the right.
							spriteBatch.DrawString(sfGamerTag, avatars[(int)playerIndex[1]].playerName, new Vector2(rTitleSafe.Right - 2.0f - avatars[(int)player[1].playerIndex].texPicture.Width - sfGamerTag.MeasureString(avatars[(int)playerIndex[1]].playerName).X - 10, rTitleSafe.Top + 0.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f * fade));
							// The picture's right edge meets the title-safe right edge.
							spriteBatch.Draw(avatars[(int)player[1].playerIndex].texPicture, new Vector2(rTitleSafe.Right - avatars[(int)player[1].playerIndex].texPicture.Width, rTitleSafe.Top), new Color(1.0f, 1.0f, 1.0f, 1.0f * fade2));
						}
						else
						{
							// Without a picture, the name's right edge sits 10 pixels in from the
							// title-safe right edge.
							spriteBatch.DrawString(sfGamerTag, avatars[(int)playerIndex[1]].playerName, new Vector2(rTitleSafe.Right - sfGamerTag.MeasureString(avatars[(int)playerIndex[1]].playerName).X - 10, rTitleSafe.Top + 2.0f), new Color(0.0f, 0.0f, 1.0f, 0.8f * fade));
							spriteBatch.DrawString(sfGamerTag, avatars[(int)playerIndex[1]].playerName, new Vector2(rTitleSafe.Right - 2.0f - sfGamerTag.MeasureString(avatars[(int)playerIndex[1]].playerName).X - 10, rTitleSafe.Top + 0.0f), new Color(1.0f, 1.0f, 1.0f, 1.0f * fade));
						}
					}
				}

				spriteBatch.End();
			}

			// Start prompts and the countdown are hidden during the intro and until the menu is
			// done.
			if (menuDone == true && introCamera == null)
			{
				if (numPlayers == 1 && player[0] != null)
				{
					// The starting-spot help shows until the level starts. It stays visible while
					// startSpotFade is above zero.
					if (hasStartedLevel[0] == false && startSpotFade > 0.0f)
					{
						// The anchor is the horizontal screen centre on the title-safe bottom
						// edge. The offsets below move up and left or right from it.
						Vector2 vStartSpotScreen = new Vector2(vScreen.X / 2.0f, rTitleSafe.Bottom);

						graphics.GraphicsDevice.Viewport = vpDefault;
						// NonPremultiplied is used because these tints put fade only in the alpha
						// channel of new Color(1,1,1,a).
						spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

						// Depth 1.0 has no effect under deferred sorting, where the drawing order
						// is the submission order.
						spriteBatch.Draw(texButtonLeftStick, vStartSpotScreen + new Vector2(-340.0f, -50.0f), null, new Color(1.0f, 1.0f, 1.0f, 0.75f * startSpotFade), 0.0f, texButtonLeftStickO, 0.35f, SpriteEffects.None, 1.0f);
						spriteBatch.Draw(texButtonRightStick, vStartSpotScreen + new Vector2(-260.0f, -50.0f), null, new Color(1.0f, 1.0f, 1.0f, 0.75f * startSpotFade), 0.0f, texButtonRightStickO, 0.35f, SpriteEffects.None, 1.0f);
						// In single player the move, stick, spot and rotate group sits left of
						// centre, from −410 to −188.
						spriteBatch.Draw(texMove, vStartSpotScreen + new Vector2(-410.0f, -45.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * startSpotFade), 0.0f, texMoveO, 0.75f, SpriteEffects.None, 1.0f);
						spriteBatch.Draw(texStartingSpot, vStartSpotScreen + new Vector2(-300.0f, -100.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * startSpotFade), 0.0f, texStartingSpotO, 1.0f, SpriteEffects.None, 1.0f);
						spriteBatch.Draw(texRotate, vStartSpotScreen + new Vector2(-188.0f, -45.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * startSpotFade), 0.0f, texRotateO, 0.75f, SpriteEffects.None, 1.0f);

						// The A prompt is measured from the right: centre plus half the title-safe
						// width, minus 160. That is 160 pixels in from the right edge when the
						// title-safe area is centred.
						spriteBatch.Draw(texButtonA, vStartSpotScreen + new Vector2(rTitleSafe.Width / 2.0f - 160.0f, -40.0f), null, new Color(1.0f, 1.0f, 1.0f, 0.75f * startSpotFade), 0.0f, texButtonAO, 0.4f, SpriteEffects.None, 1.0f);
						spriteBatch.Draw(texReadyLevel, vStartSpotScreen + new Vector2(rTitleSafe.Width / 2.0f - 80.0f, -40.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * startSpotFade), 0.0f, texReadyLevelO, 1.0f, SpriteEffects.None, 1.0f);

						spriteBatch.End();
					}

					// startSpotFade eases toward 1 with SmoothStep at amount 0.1 each drawn frame,
					// until the level or the countdown starts.
					if (hasStartedLevel[0] == false && hasStartedCountdown == false) { startSpotFade = MathHelper.SmoothStep(startSpotFade, 1.0f, 0.1f); }
				}
				else if (numPlayers == 2 && player[0] != null && player[1] != null)
				{
					// Two-player mode keys the whole prompt on player 0's start flag. Each side's
					// ready state is shown separately below.
					if (hasStartedLevel[0] == false && startSpotFade > 0.0f)
					{
						// Same anchor as in single player; the group is centred instead, with the
						// sticks at ±40.
						Vector2 vStartSpotScreen = new Vector2(vScreen.X / 2.0f, rTitleSafe.Bottom);

						graphics.GraphicsDevice.Viewport = vpDefault;
						spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

						// Sticks share the 0.35 scale and the 0.75 × startSpotFade alpha of the
						// single-player layout.
						spriteBatch.Draw(texButtonLeftStick, vStartSpotScreen + new Vector2(-40.0f, -50.0f), null, new Color(1.0f, 1.0f, 1.0f, 0.75f * startSpotFade), 0.0f, texButtonLeftStickO, 0.35f, SpriteEffects.None, 1.0f);
						spriteBatch.Draw(texButtonRightStick, vStartSpotScreen + new Vector2(40.0f, -50.0f), null, new Color(1.0f, 1.0f, 1.0f, 0.75f * startSpotFade), 0.0f, texButtonRightStickO, 0.35f, SpriteEffects.None, 1.0f);
						spriteBatch.Draw(texMove, vStartSpotScreen + new Vector2(-110.0f, -45.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * startSpotFade), 0.0f, texMoveO, 0.75f, SpriteEffects.None, 1.0f);
						spriteBatch.Draw(texStartingSpot, vStartSpotScreen + new Vector2(0.0f, -100.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * startSpotFade), 0.0f, texStartingSpotO, 1.0f, SpriteEffects.None, 1.0f);
						spriteBatch.Draw(texRotate, vStartSpotScreen + new Vector2(112.0f, -45.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * startSpotFade), 0.0f, texRotateO, 0.75f, SpriteEffects.None, 1.0f);

						//Player 1 button A
						if (isReadyToStart[0] == false)
						{
							// Player 0's ready prompt is measured from the left edge: centre −
							// Width / 2, then 60 pixels in.
							spriteBatch.Draw(texButtonA, vStartSpotScreen + new Vector2(-rTitleSafe.Width / 2.0f + 60.0f, -40.0f), null, new Color(1.0f, 1.0f, 1.0f, 0.75f * startSpotFade), 0.0f, texButtonAO, 0.4f, SpriteEffects.None, 1.0f);
							spriteBatch.Draw(texReadyLevel, vStartSpotScreen + new Vector2(-rTitleSafe.Width / 2.0f + 140.0f, -40.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * startSpotFade), 0.0f, texReadyLevelO, 1.0f, SpriteEffects.None, 1.0f);
						}
						else
						{
							// Two overlaid copies make a ripple. The y scale grows twice as fast
							// as x: a scale of 1.3 gives y = 1.6.
							spriteBatch.Draw(texReadyP2Yellow, vStartSpotScreen + new Vector2(-rTitleSafe.Width / 2.0f + 90.0f, -40.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * fadePlayer2a * startSpotFade), 0.0f, texReadyP2YellowO, new Vector2(scalePlayer2a, 1.0f + (scalePlayer2a - 1.0f) * 2.0f), SpriteEffects.None, 0.0f);
							// Copy b has its own scale and fade, so the pair forms an outward
							// ripple over copy a.
							spriteBatch.Draw(texReadyP2Yellow, vStartSpotScreen + new Vector2(-rTitleSafe.Width / 2.0f + 90.0f, -40.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * fadePlayer2b * startSpotFade), 0.0f, texReadyP2YellowO, new Vector2(scalePlayer2b, 1.0f + (scalePlayer2b - 1.0f) * 2.0f), SpriteEffects.None, 0.0f);
						}

						//Player 2 button A
						if (isReadyToStart[1] == false)
						{
							// Player 1's prompt mirrors player 0's, 60 pixels in from the right.
							spriteBatch.Draw(texButtonA, vStartSpotScreen + new Vector2(rTitleSafe.Width / 2.0f - 60.0f, -40.0f), null, new Color(1.0f, 1.0f, 1.0f, 0.75f * startSpotFade), 0.0f, texButtonAO, 0.4f, SpriteEffects.None, 1.0f);
							spriteBatch.Draw(texReadyLevel, vStartSpotScreen + new Vector2(rTitleSafe.Width / 2.0f - 140.0f, -40.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * startSpotFade), 0.0f, texReadyLevelO, 1.0f, SpriteEffects.None, 1.0f);
						}
						else
						{
							// Once ready, player 1 gets the same ripple 90 pixels in from the
							// right. Both sides share one set of ripple values, so they pulse in
							// step.
							spriteBatch.Draw(texReadyP2Yellow, vStartSpotScreen + new Vector2(rTitleSafe.Width / 2.0f - 90.0f, -40.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * fadePlayer2a * startSpotFade), 0.0f, texReadyP2YellowO, new Vector2(scalePlayer2a, 1.0f + (scalePlayer2a - 1.0f) * 2.0f), SpriteEffects.None, 0.0f);
							spriteBatch.Draw(texReadyP2Yellow, vStartSpotScreen + new Vector2(rTitleSafe.Width / 2.0f - 90.0f, -40.0f), null, new Color(1.0f, 1.0f, 1.0f, 1.0f * fadePlayer2b * startSpotFade), 0.0f, texReadyP2YellowO, new Vector2(scalePlayer2b, 1.0f + (scalePlayer2b - 1.0f) * 2.0f), SpriteEffects.None, 0.0f);
						}

						spriteBatch.End();
					}

					// Example: from 0, SmoothStep(0, 1, 0.1) gives 3 × 0.01 − 2 × 0.001 = 0.028.
					// The prompt is drawn only while the fade is above zero, so it first appears
					// on the frame after.
					if (hasStartedLevel[0] == false && hasStartedCountdown == false) { startSpotFade = MathHelper.SmoothStep(startSpotFade, 1.0f, 0.1f); }

					// This updates the ripple animation. Copy a grows to past 1.45 and then eases
					// back toward 1. Copy b grows toward 1.7 while fading. Once b passes 1.65 all
					// four values reset, and the cycle repeats.
					if (isReadyToStart[0] == false || isReadyToStart[1] == false || hasStartedCountdown == true)
					{
						// From 1.0, SmoothStep at amount 0.3 gives 1 + 0.6 × 0.216 ≈ 1.13.
						if (scalePlayer2aDir == 1.0f) { scalePlayer2a = MathHelper.SmoothStep(scalePlayer2a, 1.6f, 0.3f); }
						else if (scalePlayer2aDir == -1.0f) { scalePlayer2a = MathHelper.Lerp(scalePlayer2a, 1.0f, 0.025f); }
						// Once past 1.45 the direction flips to −1 and stays there until the reset
						// below.
						if (scalePlayer2a > 1.45f) { scalePlayer2aDir = -1.0f; }
						// Copy b starts at 1.0 and gains 2% of its remaining gap each frame,
						// giving 1.014 after one frame.
						scalePlayer2b = MathHelper.Lerp(scalePlayer2b, 1.7f, 0.02f);
						// Each frame multiplies b's fade by 0.965, so it goes from 1 to 0.965 on
						// the first frame.
						fadePlayer2b = MathHelper.Lerp(fadePlayer2b, 0.0f, 0.035f);
						// b's gap of 0.7 shrinks to 0.05 after about 131 frames, when b's fade is
						// near 0.01, so copy b has almost vanished at the reset. fadePlayer2a is
						// only ever set to 1, here, so copy a stays fully opaque.
						if (scalePlayer2b > 1.65f) { scalePlayer2aDir = 1.0f; scalePlayer2a = 1.0f; fadePlayer2a = 1.0f; scalePlayer2b = 1.0f; fadePlayer2b = 1.0f; }
					}
				}
			}

			// countdownTick 1 shows the ready graphic and 0 shows go. Other values draw nothing
			// even while countdownFade is above zero.
			if (countdownFade > 0.0f && introCamera == null)
			{
				// 100 pixels above screen centre. countdownScale and countdownFade are only read
				// here.
				Vector2 vCountdown = (vScreen / 2.0f) + new Vector2(0.0f, -100.0f);

				graphics.GraphicsDevice.Viewport = vpDefault;
				spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

				// Both graphics share one position, fade and scale; only the texture and its
				// origin differ.
				if (countdownTick == 1) { spriteBatch.Draw(texCountdownReady, vCountdown, null, new Color(1.0f, 1.0f, 1.0f, 1.0f * countdownFade), 0.0f, texCountdownReadyO, countdownScale, SpriteEffects.None, 1.0f); }
				else if (countdownTick == 0) { spriteBatch.Draw(texCountdownGo, vCountdown, null, new Color(1.0f, 1.0f, 1.0f, 1.0f * countdownFade), 0.0f, texCountdownGoO, countdownScale, SpriteEffects.None, 1.0f); }

				spriteBatch.End();
			}

			// menuDarkness is scaled down, so a value of 1.4 draws the background at full opacity.
			float menuDarknessScale = menuDarkness / 1.4f;

			// With the menu done but no terrain yet, the menu background is shown in place of the
			// scene.
			if (gameTerrain == null && menuDone == true)
			{
				// The composite comes first, and the background is drawn over it.
				bloom.Draw(gameTime);
				// Immediate mode draws each sprite as soon as it is submitted.
				spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
				// Example: menuDarkness 0.7 gives 0.7 / 1.4 = 0.5.
				spriteBatch.Draw(texMenuBG, vScreen / 2.0f, null, Color.White * menuDarknessScale, 0.0f, texMenuBGO, 1.0f, SpriteEffects.None, 0.0f);
				spriteBatch.End();
			}

			// This block needs gameTerrain and the block above needs it null, so at most one of
			// them runs in a frame.
			if (gameTerrain != null && menuDone == true && gameTerrain.isLoading == true)
			{
				// The loading screen is drawn after this composite, so it is not bloomed.
				bloom.Draw(gameTime);

				// Only the first unfinished load stage matches. currentStep is set to 1 at the
				// first stage; the later stages reuse whatever currentStep already holds.
				if (gameTerrain.isLoadPrepared == false) { spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend); spriteBatch.Draw(texMenuBG, vScreen / 2.0f, null, Color.White * menuDarknessScale, 0.0f, texMenuBGO, 1.0f, SpriteEffects.None, 0.0f); spriteBatch.End(); }
				else if (gameTerrain.isGenerated1 == false) { currentStep = 1; DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isGenerated2 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isGenerated3 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isGenerated4 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isShaped1 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isShaped2 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isShaped3 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isShaped4 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isAdded == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isMeshed1 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isMeshed2 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isMeshed3 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isMeshed4 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
				else if (gameTerrain.isMeshed5 == false) { DrawLoadingScreen(currentStep, texGeneratingTerrain, 1.0f); }
			}

			// The pause menu is drawn after all HUD layers so it covers them.
			if (isPaused == true && ps != null)
			{
				// Drawn only when ps exists; isPaused on its own draws nothing.
				ps.Draw(graphics.GraphicsDevice, spriteBatch, gameTime);
			}

			// base.Draw comes after the custom layers, so game components draw on top of them.
			base.Draw(gameTime);

			// Physics performance stats are drawn last so they are never hidden.
			if (showStats == true && bepu != null) { bepu.DrawPerf(graphics.GraphicsDevice, gameTime); }

			// Terrain loading is advanced from Draw, once per drawn frame, after the frame's
			// drawing. totalS is the elapsed time of this frame.
			LoadTerrain(gameTime, totalS);
		}
	}
}
