/*
 * Loads every texture, font, model, effect and sound the game uses from the content pipeline into
 * fields on Game1, and works out a centre origin for most 2D sprites. It also builds the
 * BEPUphysics collision groups that stop trees and each rider's body and wheel parts from being
 * tested against each other in the broad phase. Looping board and booster sounds get one
 * SoundEffectInstance per slot, so each slot can change its own volume and play state. Last, it
 * creates one avatar handler per controller and the menu avatar, and picks a random terrain seed
 * if none has been set yet.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BEPUphysicsDrawer.Models;
using BEPUphysics;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.BroadPhaseEntries.MobileCollidables;
using BEPUphysics.CollisionTests;
using BEPUphysics.CollisionRuleManagement;

namespace AvatarPoser
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// XNA calls this once during startup, after Initialize and before the first Update or
        /// Draw, so every field set here can be read from the first frame on. Arrays such as
        /// mSnowboard, sndExplode, sndBodyHit1 to 8, sndBoard, sndBoosterI, gBody, gWheel, cgBody,
        /// cgWheel and avatars are indexed but not created here, so they and the lists inside
        /// cgBody and cgWheel must already exist at the right size.
        /// </summary>
        protected override void LoadContent()
        {
            // The SpriteBatch needs the graphics device, which is ready by the time LoadContent
            // runs and not before.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            
            // Each loaded texture is paired with a field ending in O that holds its centre.
            // Passing that origin to SpriteBatch.Draw puts the middle of the image at the draw
            // position and makes rotation and scaling pivot around it.
            texSplitScreen = Content.Load<Texture2D>(@"Textures\Trial\splitscreen_wide");
            // Width / 2 and Height / 2 are integer divisions here, so odd sizes round down. A 301
            // by 101 texture gives an origin of (150, 50), not (150.5, 50.5).
            texSplitScreenO = new Vector2(texSplitScreen.Width / 2, texSplitScreen.Height / 2);
            texSnowboards = Content.Load<Texture2D>(@"Textures\Trial\snowboards_wide");
            texSnowboardsO = new Vector2(texSnowboards.Width / 2, texSnowboards.Height / 2);
            texSeeds = Content.Load<Texture2D>(@"Textures\Trial\seeds_wide");
            texSeedsO = new Vector2(texSeeds.Width / 2, texSeeds.Height / 2);
            texLock = Content.Load<Texture2D>(@"Textures\Trial\lock");
            texLockO = new Vector2(texLock.Width / 2, texLock.Height / 2);
            texBuyNow = Content.Load<Texture2D>(@"Textures\Trial\buynow");
            texBuyNowO = new Vector2(texBuyNow.Width / 2, texBuyNow.Height / 2);
            texWoops = Content.Load<Texture2D>(@"Textures\Trial\woops");
            texWoopsO = new Vector2(texWoops.Width / 2, texWoops.Height / 2);

            // A one-pixel white texture that can be stretched and tinted to draw solid rectangles.
            // Only texWhite and the textures used as full images (terrain, checker pattern,
            // snowboard list) get no origin field.
            texWhite = Content.Load<Texture2D>(@"Textures\whitePixel");
            texSBS = Content.Load<Texture2D>("Textures/sbs2");
            texSBSO = new Vector2(texSBS.Width / 2, texSBS.Height / 2);
            texPoweredBy = Content.Load<Texture2D>("Textures/Text/powered_by");
            texPoweredByO = new Vector2(texPoweredBy.Width / 2, texPoweredBy.Height / 2);
            texBepu = Content.Load<Texture2D>("Textures/bepu_logo_600b");
            texBepuO = new Vector2(texBepu.Width / 2, texBepu.Height / 2);

            // Title screen art: the background image plus the text images drawn over it.
            texMenuBG = Content.Load<Texture2D>("Textures/mountain1_720");
            texMenuBGO = new Vector2(texMenuBG.Width / 2, texMenuBG.Height / 2);
            texAvatar = Content.Load<Texture2D>("Textures/Text/avatar");
            texAvatarO = new Vector2(texAvatar.Width / 2, texAvatar.Height / 2);
            texSnowboarding = Content.Load<Texture2D>("Textures/Text/snowboarding");
            texSnowboardingO = new Vector2(texSnowboarding.Width / 2, texSnowboarding.Height / 2);
            texPressStart = Content.Load<Texture2D>("Textures/Text/press_start");
            texPressStartO = new Vector2(texPressStart.Width / 2, texPressStart.Height / 2);


            // Main menu, level selection, seed entry and snowboard and avatar picker labels. Most
            // come as a blue or white version, and some as a second image under a name ending in
            // 2, so the screen can show a selected or unselected look.
            texMainMenuHeader = Content.Load<Texture2D>(@"textures\text\main_menu_blue");
            texMainMenuHeaderO = new Vector2(texMainMenuHeader.Width / 2,
                texMainMenuHeader.Height / 2);
            texSinglePlayer = Content.Load<Texture2D>(@"textures\text\single_player");
            texSinglePlayerO = new Vector2(texSinglePlayer.Width / 2,
                texSinglePlayer.Height / 2);
            texMultiplayer = Content.Load<Texture2D>(@"textures\text\multiplayer");
            texMultiplayerO = new Vector2(texMultiplayer.Width / 2,
                texMultiplayer.Height / 2);
            texControls = Content.Load<Texture2D>(@"textures\text\controls_small");
            texControlsO = new Vector2(texControls.Width / 2,
                texControls.Height / 2);
            texQuitGame = Content.Load<Texture2D>(@"textures\text\quit_game");
            texQuitGameO = new Vector2(texQuitGame.Width / 2,
                texQuitGame.Height / 2);
            texLevelSelectionHeader = Content.Load<Texture2D>(@"textures\text\level_selection_header_white");
            texLevelSelectionHeaderO = new Vector2(texLevelSelectionHeader.Width / 2, 
                texLevelSelectionHeader.Height / 2);
            texRandomize = Content.Load<Texture2D>(@"textures\text\randomize");
            texRandomizeO = new Vector2(texRandomize.Width / 2,
                texRandomize.Height / 2);
            texCancel = Content.Load<Texture2D>(@"textures\text\cancel");
            texCancelO = new Vector2(texCancel.Width / 2,
                texCancel.Height / 2);
            texBackspaceText = Content.Load<Texture2D>(@"textures\text\backspace_white");
            texBackspaceTextO = new Vector2(texBackspaceText.Width / 2,
                texBackspaceText.Height / 2);
            texAcceptText = Content.Load<Texture2D>(@"textures\text\save_seed_white");
            texAcceptTextO = new Vector2(texAcceptText.Width / 2,
                texAcceptText.Height / 2);
            texRandomTerrainSeed = Content.Load<Texture2D>(@"textures\text\random_terrain_seed_blue");
            texRandomTerrainSeedO = new Vector2(texRandomTerrainSeed.Width / 2, 
                texRandomTerrainSeed.Height / 2);
            texRandomTerrainSeed2 = Content.Load<Texture2D>(@"textures\text\random_terrain_seed_white");
            texRandomTerrainSeed2O = new Vector2(texRandomTerrainSeed2.Width / 2,
                texRandomTerrainSeed2.Height / 2);
            texSnowboardText = Content.Load<Texture2D>(@"textures\text\snowboard_blue");
            texSnowboardTextO = new Vector2(texSnowboardText.Width / 2,
                texSnowboardText.Height / 2);
            texSnowboardText2 = Content.Load<Texture2D>(@"textures\text\snowboard_white");
            texSnowboardText2O = new Vector2(texSnowboardText2.Width / 2,
                texSnowboardText2.Height / 2);
            texLeftSelect = Content.Load<Texture2D>(@"textures\text\left_select_white");
            texLeftSelectO = new Vector2(texLeftSelect.Width / 2,
                texLeftSelect.Height / 2);
            texRightSelect = Content.Load<Texture2D>(@"textures\text\right_select_white");
            texRightSelectO = new Vector2(texRightSelect.Width / 2,
                texRightSelect.Height / 2);
            texRandomAvatar = Content.Load<Texture2D>(@"textures\text\random_avatar");
            texRandomAvatarO = new Vector2(texRandomAvatar.Width / 2,
                texRandomAvatar.Height / 2);
            texRandomAvatar2 = Content.Load<Texture2D>(@"textures\text\random_avatar2");
            texRandomAvatar2O = new Vector2(texRandomAvatar2.Width / 2,
                texRandomAvatar2.Height / 2);
            texPlay = Content.Load<Texture2D>(@"textures\Text\new_play_button");
            texPlayO = new Vector2(texPlay.Width / 2, texPlay.Height / 2);

            // These two come from different asset paths than texBackspaceText and texAcceptText
            // above, so they are separate images.
            texBackspace = Content.Load<Texture2D>("Textures/Text/Backspace");
            texBackspaceO = new Vector2(texBackspace.Width / 2, texBackspace.Height / 2);
            texAccept = Content.Load<Texture2D>("Textures/Text/Accept");
            texAcceptO = new Vector2(texAccept.Width / 2, texAccept.Height / 2);

            // Labels for the second player's join flow: a plain and a yellow version of each
            // label, plus the message shown while that player's avatar loads.
            texPlayerP2 = Content.Load<Texture2D>(@"textures\text\player_2");
            texPlayerP2O = new Vector2(texPlayerP2.Width / 2,
                texPlayerP2.Height / 2);
            texPlayerP2Yellow = Content.Load<Texture2D>(@"textures\text\player_2_yellow");
            texPlayerP2YellowO = new Vector2(texPlayerP2Yellow.Width / 2,
                texPlayerP2Yellow.Height / 2);
            texPressStartP2 = Content.Load<Texture2D>(@"textures\text\press_start_player2");
            texPressStartP2O = new Vector2(texPressStartP2.Width / 2,
                texPressStartP2.Height / 2);
            texPressStartP2Yellow = Content.Load<Texture2D>(@"textures\text\press_start_player2_yellow");
            texPressStartP2YellowO = new Vector2(texPressStartP2Yellow.Width / 2,
                texPressStartP2Yellow.Height / 2);
            texLoadingAvatarP2 = Content.Load<Texture2D>(@"textures\text\loading_avatar");
            texLoadingAvatarP2O = new Vector2(texLoadingAvatarP2.Width / 2,
                texLoadingAvatarP2.Height / 2);

            // Images for the controls screen and the quit confirmation dialog.
            texControlsHeader = Content.Load<Texture2D>(@"textures\text\controls_header_white");
            texControlsHeaderO = new Vector2(texControlsHeader.Width / 2,
                texControlsHeader.Height / 2);
            texControls1 = Content.Load<Texture2D>(@"textures\buttons\controls_final");
            texControls1O = new Vector2(texControls1.Width / 2,
                texControls1.Height / 2);
            texOK = Content.Load<Texture2D>(@"textures\text\OK_white");
            texOKO = new Vector2(texOK.Width / 2, texOK.Height / 2);

            texQuitHeader = Content.Load<Texture2D>(@"textures\text\quit_game_blue");
            texQuitHeaderO = new Vector2(texQuitHeader.Width / 2,
                texQuitHeader.Height / 2);
            texQuitConfirmation = Content.Load<Texture2D>(@"textures\text\exit_confirmation_white");
            texQuitConfirmationO = new Vector2(texQuitConfirmation.Width / 2,
                texQuitConfirmation.Height / 2);
            texYes = Content.Load<Texture2D>(@"textures\text\yes_white");
            texYesO = new Vector2(texYes.Width / 2, texYes.Height / 2);
            texNo = Content.Load<Texture2D>(@"textures\text\no_white");
            texNoO = new Vector2(texNo.Width / 2,
                texNo.Height / 2);

            // Same asset name as the earlier load. ContentManager returns its cached instance for
            // a name it has already loaded, so texWhite still refers to one texture.
            texWhite = Content.Load<Texture2D>(@"Textures\whitePixel");

            // Messages for the loading screen, one for each step of building the terrain.
            texLoading = Content.Load<Texture2D>(@"textures\text\loading");
            texLoadingO = new Vector2(texLoading.Width / 2, texLoading.Height / 2);
            texGeneratingTerrain = Content.Load<Texture2D>(@"textures\text\Generating_Terrain");
            texGeneratingTerrainO = new Vector2(texGeneratingTerrain.Width / 2,
                texGeneratingTerrain.Height / 2);
            texShapingTerrain = Content.Load<Texture2D>(@"textures\text\Shaping_Terrain");
            texShapingTerrainO = new Vector2(texShapingTerrain.Width / 2,
                texShapingTerrain.Height / 2);
            texSmoothingTerrain = Content.Load<Texture2D>(@"textures\text\Smoothing_Terrain");
            texSmoothingTerrainO = new Vector2(texSmoothingTerrain.Width / 2,
                texSmoothingTerrain.Height / 2);
            texTexturingTerrain = Content.Load<Texture2D>(@"textures\text\Texturing_Terrain");
            texTexturingTerrainO = new Vector2(texTexturingTerrain.Width / 2,
                texTexturingTerrain.Height / 2);

            // The three SpriteFonts cover text that has no pre-rendered image, such as typed
            // numbers and gamer tags.
            sfNumberPadDisplay = Content.Load<SpriteFont>("Fonts/NumberPadDisplay");
            sfGamerTag = Content.Load<SpriteFont>("Fonts/Gamertag");
            sfAndy = Content.Load<SpriteFont>("Fonts/Andy");

            // Three detail levels of snow texture for the terrain, each half the size of the one
            // before.
            texTerrainLOD0 = Content.Load<Texture2D>(@"Textures\Terrains\snow256c");
            texTerrainLOD1 = Content.Load<Texture2D>(@"Textures\Terrains\snow128c");
            texTerrainLOD2 = Content.Load<Texture2D>(@"Textures\Terrains\snow64c");
            // The Low set moves each level down one step, so LOD0Low and LOD1 load the same asset,
            // as do LOD1Low and LOD2. Through the ContentManager cache, those pairs share one
            // Texture2D.
            texTerrainLOD0Low = Content.Load<Texture2D>(@"Textures\Terrains\snow128c");
            texTerrainLOD1Low = Content.Load<Texture2D>(@"Textures\Terrains\snow64c");
            texTerrainLOD2Low = Content.Load<Texture2D>(@"Textures\Terrains\snow32c");
            // Checkerboard pattern, kept in texWheel.
            texWheel = Content.Load<Texture2D>(@"Textures\Patterns\checkers256c");

            texButtonA = Content.Load<Texture2D>("Textures/Buttons/xboxControllerButtonA");
            // The controller button icons divide by 2f, so their origins keep half pixels. A
            // 65-pixel-wide icon gets an x origin of 32.5, where integer division would give 32.
            texButtonAO = new Vector2(texButtonA.Width / 2f, texButtonA.Height / 2f);
            texButtonB = Content.Load<Texture2D>("Textures/Buttons/xboxControllerButtonB");
            texButtonBO = new Vector2(texButtonB.Width / 2f, texButtonB.Height / 2f);
            texButtonX = Content.Load<Texture2D>("Textures/Buttons/xboxControllerButtonX");
            texButtonXO = new Vector2(texButtonX.Width / 2f, texButtonX.Height / 2f);
            texButtonY = Content.Load<Texture2D>("Textures/Buttons/xboxControllerButtonY");
            texButtonYO = new Vector2(texButtonY.Width / 2f, texButtonY.Height / 2f);
            texButtonLeftStick = Content.Load<Texture2D>("Textures/Buttons/xboxControllerLeftThumbstick");
            texButtonLeftStickO = new Vector2(texButtonLeftStick.Width / 2f, texButtonLeftStick.Height / 2f);
            texButtonRightStick = Content.Load<Texture2D>("Textures/Buttons/xboxControllerRightThumbstick");
            texButtonRightStickO = new Vector2(texButtonRightStick.Width / 2f, texButtonRightStick.Height / 2f);
            // In-race HUD and overlay images: countdown, results, starting-spot placement, pause
            // menu entries and distance readout parts.
            texCountdownReady = Content.Load<Texture2D>("Textures/Text/ready");
            texCountdownReadyO = new Vector2(texCountdownReady.Width / 2, texCountdownReady.Height / 2);
            texCountdownGo = Content.Load<Texture2D>("Textures/Text/countdown_go");
            texCountdownGoO = new Vector2(texCountdownGo.Width / 2, texCountdownGo.Height / 2);
            texLevelComplete = Content.Load<Texture2D>(@"textures\text\level_complete_blue");
            texLevelCompleteO = new Vector2(texLevelComplete.Width / 2, texLevelComplete.Height / 2);
            texYouWin = Content.Load<Texture2D>(@"textures\text\you_win_blue");
            texYouWinO = new Vector2(texYouWin.Width / 2, texYouWin.Height / 2);
            texYouLose = Content.Load<Texture2D>(@"textures\text\you_lose_blue");
            texYouLoseO = new Vector2(texYouLose.Width / 2, texYouLose.Height / 2);
            texStartingSpot = Content.Load<Texture2D>(@"textures\text\starting_spot");
            texStartingSpotO = new Vector2(texStartingSpot.Width / 2, texStartingSpot.Height / 2);
            texMove = Content.Load<Texture2D>(@"textures\text\move");
            texMoveO = new Vector2(texMove.Width / 2, texMove.Height / 2);
            texRotate = Content.Load<Texture2D>(@"textures\text\rotate");
            texRotateO = new Vector2(texRotate.Width / 2, texRotate.Height / 2);
            texReadyLevel = Content.Load<Texture2D>(@"textures\text\level_ready");
            texReadyLevelO = new Vector2(texReadyLevel.Width / 2, texReadyLevel.Height / 2);
            texSelect = Content.Load<Texture2D>(@"textures\text\Select_white");
            texSelectO = new Vector2(texSelect.Width / 2, texSelect.Height / 2);
            texBack = Content.Load<Texture2D>(@"textures\text\Back_white");
            texBackO = new Vector2(texBack.Width / 2, texBack.Height / 2);
            texReady = Content.Load<Texture2D>(@"textures\text\Ready_white");
            texReadyO = new Vector2(texReady.Width / 2, texReady.Height / 2);
            texResumeGamePause = Content.Load<Texture2D>(@"textures\text\resume_game_pause");
            texResumeGamePauseO = new Vector2(texResumeGamePause.Width / 2, texResumeGamePause.Height / 2);
            texViewControlsPause = Content.Load<Texture2D>(@"textures\text\view_controls_pause");
            texViewControlsPauseO = new Vector2(texViewControlsPause.Width / 2, texViewControlsPause.Height / 2);
            texExitPause = Content.Load<Texture2D>(@"textures\text\exit_to_main_menu_pause");
            texExitPauseO = new Vector2(texExitPause.Width / 2, texExitPause.Height / 2);
            texBuyGamePause = Content.Load<Texture2D>(@"textures\text\buy_the_game_pause");
            texBuyGamePauseO = new Vector2(texBuyGamePause.Width / 2, texBuyGamePause.Height / 2);
            texPercent = Content.Load<Texture2D>(@"textures\text\Percent_white");
            texPercentO = new Vector2(texPercent.Width / 2, texPercent.Height / 2);
            texLine = Content.Load<Texture2D>(@"textures\text\Line_white");
            texLineO = new Vector2(texLine.Width / 2, texLine.Height / 2);
            texHold = Content.Load<Texture2D>(@"textures\text\Hold");
            texHoldO = new Vector2(texHold.Width / 2, texHold.Height / 2);
            texPaused = Content.Load<Texture2D>(@"textures\text\Paused_header_white");
            texPausedO = new Vector2(texPaused.Width / 2, texPaused.Height / 2);
            texPress = Content.Load<Texture2D>(@"textures\text\Press");
            texPressO = new Vector2(texPress.Width / 2, texPress.Height / 2);
            texNewLevel = Content.Load<Texture2D>(@"textures\text\play_random_level");
            texNewLevelO = new Vector2(texNewLevel.Width / 2, texNewLevel.Height / 2);
            texRestartLevel = Content.Load<Texture2D>(@"textures\text\restart_level_pause");
            texRestartLevelO = new Vector2(texRestartLevel.Width / 2, texRestartLevel.Height / 2);
            texRestartLevel2 = Content.Load<Texture2D>(@"textures\text\Restart_Level2");
            texRestartLevel2O = new Vector2(texRestartLevel2.Width / 2,
                texRestartLevel2.Height / 2);
            texExitToMenu = Content.Load<Texture2D>(@"textures\text\Exit_To_Menu");
            texExitToMenuO = new Vector2(texExitToMenu.Width / 2, texExitToMenu.Height / 2);
            texReadyP2Yellow = Content.Load<Texture2D>(@"textures\text\ready_player2_yellow");
            texReadyP2YellowO = new Vector2(texReadyP2Yellow.Width / 2, texReadyP2Yellow.Height / 2);
            texBooster = Content.Load<Texture2D>(@"textures\text\booster_white");
            texBoosterO = new Vector2(texBooster.Width / 2, texBooster.Height / 2);

            // Digits 0 to 9, one image each, loaded in order. A number is drawn by choosing the
            // image for each of its digits.
            tex0 = Content.Load<Texture2D>("Textures/Text/0");
            tex0O = new Vector2(tex0.Width / 2, tex0.Height / 2);
            tex1 = Content.Load<Texture2D>("Textures/Text/1");
            tex1O = new Vector2(tex1.Width / 2, tex1.Height / 2);
            tex2 = Content.Load<Texture2D>("Textures/Text/2");
            tex2O = new Vector2(tex2.Width / 2, tex2.Height / 2);
            tex3 = Content.Load<Texture2D>("Textures/Text/3");
            tex3O = new Vector2(tex3.Width / 2, tex3.Height / 2);
            tex4 = Content.Load<Texture2D>("Textures/Text/4");
            tex4O = new Vector2(tex4.Width / 2, tex4.Height / 2);
            tex5 = Content.Load<Texture2D>("Textures/Text/5");
            tex5O = new Vector2(tex5.Width / 2, tex5.Height / 2);
            tex6 = Content.Load<Texture2D>("Textures/Text/6");
            tex6O = new Vector2(tex6.Width / 2, tex6.Height / 2);
            tex7 = Content.Load<Texture2D>("Textures/Text/7");
            tex7O = new Vector2(tex7.Width / 2, tex7.Height / 2);
            tex8 = Content.Load<Texture2D>("Textures/Text/8");
            tex8O = new Vector2(tex8.Width / 2, tex8.Height / 2);
            tex9 = Content.Load<Texture2D>("Textures/Text/9");
            tex9O = new Vector2(tex9.Width / 2, tex9.Height / 2);

            // A dot and a feet unit image for the distance readout, and the out-of-bounds warning.
            texDot = Content.Load<Texture2D>("Textures/Text/dot_white");
            texDotO = new Vector2(texDot.Width / 2, texDot.Height / 2);
            texFeet = Content.Load<Texture2D>("Textures/Text/feet_white");
            texFeetO = new Vector2(texFeet.Width / 2, texFeet.Height / 2);
            texOutOfBounds = Content.Load<Texture2D>("Textures/Text/out_of_bounds_blue");
            texOutOfBoundsO = new Vector2(texOutOfBounds.Width / 2, texOutOfBounds.Height / 2);

            // Seventeen board designs, snowboard0 to snowboard16, added in order, so a design
            // number maps directly to a list index from 0 to 16.
            texSnowboard = new List<Texture2D>();
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard0"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard1"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard2"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard3"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard4"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard5"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard6"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard7"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard8"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard9"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard10"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard11"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard12"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard13"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard14"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard15"));
            texSnowboard.Add(Content.Load<Texture2D>(@"Textures\Snowboards\snowboard16"));


            // The shadow is drawn as a textured quad in 3D, with a BasicEffect, instead of through
            // SpriteBatch.
            texShadow = Content.Load<Texture2D>(@"Textures\Effects\Shadow512b");
            // The float casts give exact half sizes, unlike the integer origins above.
            texShadowO = new Vector2((float)texShadow.Width / 2, (float)texShadow.Height / 2);
            // Built at the world origin from Vector3.Up and Vector3.Backward with 32 by 32 as its
            // size arguments. Where the shadow ends up on screen depends on the effect's matrices.
            qShadow = new TexturedQuad.Quad(new Vector3(0, 0, 0),
                Vector3.Up,
                Vector3.Backward, 32,32);
            // World and View start as identity. TextureEnabled must be true, or BasicEffect
            // ignores Texture and the quad draws untextured.
            qeShadow = new BasicEffect(graphics.GraphicsDevice);
            qeShadow.World = Matrix.Identity;
            qeShadow.View = Matrix.Identity;
            qeShadow.TextureEnabled = true;
            qeShadow.Texture = texShadow;

            // Custom shader for terrain rendering, loaded as a general Effect instead of
            // BasicEffect.
            effect = Content.Load<Effect>("TerrainEffect");
            XNABox = Content.Load<Model>(@"Models\XNABox");
            // Sky is a content type of the game's own, so this load only works if the content
            // pipeline has a matching reader for it.
            sky = Content.Load<Sky>(@"Textures\Skybox\sky1");

            // Pine tree model, used together with the tree collision group set up below.
            mPine = Content.Load<Model>(@"Models\singlepine5");
            
            // Every tree is meant to share the one group gTrees. The list exists only because the
            // BEPU rule helpers take a set of groups.
            gTrees = new CollisionGroup();
            cgTrees = new List<CollisionGroup>();
            cgTrees.Add(gTrees);
            // DefineCollisionRulesInSet sets the rule for each group against itself and for each
            // pair of groups in the set. With gTrees as the only member, this makes tree entities
            // skip broad-phase pair tests with each other, which saves work on a slope full of
            // trees.
            BEPUphysics.CollisionRuleManagement.CollisionGroup.DefineCollisionRulesInSet(
                cgTrees, CollisionRule.NoBroadPhase, CollisionRule.NoBroadPhase);

            // All three slots load the same asset name, so the ContentManager cache gives them one
            // shared Model instance. A change to that model's data would show in all three slots.
            mSnowboard[0] = Content.Load<Model>(@"Models\snowboard2");
            mSnowboard[1] = Content.Load<Model>(@"Models\snowboard2");
            mSnowboard[2] = Content.Load<Model>(@"Models\snowboard2");

            // Music plays through an instance so its volume can be controlled. It starts at 0 and
            // is not started here.
            sndMusic1 = Content.Load<SoundEffect>(@"Sounds\musicloop2");
            sndMusic1I = sndMusic1.CreateInstance();
            sndMusic1I.Volume = 0f;

            // sndFinish gets an instance so its playback can be controlled, while sndFinishCrowd
            // is kept only as a SoundEffect.
            sndFinish = Content.Load<SoundEffect>(@"Sounds\UI_Misc12");
            sndFinishI = sndFinish.CreateInstance();

            sndFinishCrowd = Content.Load<SoundEffect>(@"Sounds\CrowdHappy1");

            // Whoosh and explosion effects, kept only as SoundEffects.
            sndWhoosh2 = Content.Load <SoundEffect>(@"Sounds\longer_whoosh_02");
            sndExplode2 = Content.Load<SoundEffect>(@"Sounds\SpaceExplosion10");

            // Menu feedback sounds. Some share one asset (slide and key slide, select and click),
            // so through the cache each pair refers to the same SoundEffect.
            sndMenuStart = Content.Load<SoundEffect>(@"Sounds\long_whoosh_02");
            sndMenuSlide = Content.Load<SoundEffect>(@"Sounds\WeirdMetalicSelectDelicate");
            sndMenuKeySlide = Content.Load<SoundEffect>(@"Sounds\WeirdMetalicSelectDelicate");
            sndMenuSelect = Content.Load<SoundEffect>(@"Sounds\UI_Clicks13");
            sndMenuBack = Content.Load<SoundEffect>(@"Sounds\UI_Misc04");
            sndMenuClick = Content.Load<SoundEffect>(@"Sounds\UI_Clicks13");
            sndMenuBackspace = Content.Load<SoundEffect>(@"Sounds\ScrollE");
            sndMenuRandomize = Content.Load<SoundEffect>(@"Sounds\UIerror1");
            sndMenuError = Content.Load<SoundEffect>(@"Sounds\UI_Misc05");

            // Two slots each for explosions and body hits, both loaded from the same asset.
            // Indexing by slot lets code pick a sound by rider without checking which rider it is.
            sndExplode[0] = Content.Load<SoundEffect>(@"Sounds\SpaceExplosion9");
            sndExplode[1] = Content.Load<SoundEffect>(@"Sounds\SpaceExplosion9");

            // Eight sets of body-hit sounds: impacts, then male and female grunts, each with a
            // slot 0 and slot 1 entry loaded from the same file.
            sndBodyHit1[0] = Content.Load<SoundEffect>(@"Sounds\impact1");
            sndBodyHit1[1] = Content.Load<SoundEffect>(@"Sounds\impact1");
            sndBodyHit2[0] = Content.Load<SoundEffect>(@"Sounds\impact2");
            sndBodyHit2[1] = Content.Load<SoundEffect>(@"Sounds\impact2");
            sndBodyHit3[0] = Content.Load<SoundEffect>(@"Sounds\grunt1_male");
            sndBodyHit3[1] = Content.Load<SoundEffect>(@"Sounds\grunt1_male");
            sndBodyHit4[0] = Content.Load<SoundEffect>(@"Sounds\grunt2_male");
            sndBodyHit4[1] = Content.Load<SoundEffect>(@"Sounds\grunt2_male");
            sndBodyHit5[0] = Content.Load<SoundEffect>(@"Sounds\grunt5_male");
            sndBodyHit5[1] = Content.Load<SoundEffect>(@"Sounds\grunt5_male");
            sndBodyHit6[0] = Content.Load<SoundEffect>(@"Sounds\grunt4_female");
            sndBodyHit6[1] = Content.Load<SoundEffect>(@"Sounds\grunt4_female");
            sndBodyHit7[0] = Content.Load<SoundEffect>(@"Sounds\grunt2_female");
            sndBodyHit7[1] = Content.Load<SoundEffect>(@"Sounds\grunt2_female");
            sndBodyHit8[0] = Content.Load<SoundEffect>(@"Sounds\grunt3_female");
            sndBodyHit8[1] = Content.Load<SoundEffect>(@"Sounds\grunt3_female");

            // Board loop for slot 0. Both slots share one SoundEffect, but each calls
            // CreateInstance, so they can differ in volume and play state. IsLooped has to be set
            // before the first Play, because a looping instance cannot change it afterwards.
            sndBoard[0] = Content.Load<SoundEffect>(@"Sounds\board1_loop");
            sndBoardI[0] = sndBoard[0].CreateInstance();
            sndBoardI[0].IsLooped = true;
            sndBoardI[0].Volume = 0f;
            // Play then Pause leaves the instance in the Paused state at zero volume, so it can
            // later be resumed without starting from scratch.
            sndBoardI[0].Play();
            sndBoardI[0].Pause();
            sndBoard[1] = Content.Load<SoundEffect>(@"Sounds\board1_loop");
            sndBoardI[1] = sndBoard[1].CreateInstance();
            sndBoardI[1].IsLooped = true;
            sndBoardI[1].Volume = 0f;
            sndBoardI[1].Play();
            sndBoardI[1].Pause();

            // Booster loops follow the board loop setup but are not paused. They keep playing
            // silently at volume 0 until their Volume is raised.
            sndBooster[0] = Content.Load<SoundEffect>(@"Sounds\rocket_booster_loop");
            sndBoosterI[0] = sndBooster[0].CreateInstance();
            sndBoosterI[0].IsLooped = true;
            sndBoosterI[0].Volume = 0f;
            sndBoosterI[0].Play();
            sndBooster[1] = Content.Load<SoundEffect>(@"Sounds\rocket_booster_loop");
            sndBoosterI[1] = sndBooster[1].CreateInstance();
            sndBoosterI[1].IsLooped = true;
            sndBoosterI[1].Volume = 0f;
            sndBoosterI[1].Play();





            // Slot 0 rider setup: one collision group for the body parts and one for the wheel,
            // each wrapped in its slot's list so the BEPU set-based rule helpers can use it.
            gBody[0] = new CollisionGroup();
            gWheel[0] = new CollisionGroup();
            cgBody[0].Add(gBody[0]);
            cgWheel[0].Add(gWheel[0]);
            // Applies NoBroadPhase between the body group and itself, so the body parts never form
            // collision pairs with each other.
            CollisionGroup.DefineCollisionRulesInSet(cgBody[0],
                CollisionRule.NoBroadPhase, CollisionRule.NoBroadPhase);
            // Also applies NoBroadPhase between the body and the wheel of the same slot. Different
            // slots get different groups, so one rider's parts can still collide with another
            // rider's.
            CollisionGroup.DefineCollisionRulesBetweenSets(cgBody[0], cgWheel[0], 
                CollisionRule.NoBroadPhase);

            // Same setup for slot 1.
            gBody[1] = new CollisionGroup();
            gWheel[1] = new CollisionGroup();
            cgBody[1].Add(gBody[1]);
            cgWheel[1].Add(gWheel[1]);
            CollisionGroup.DefineCollisionRulesInSet(cgBody[1],
                CollisionRule.NoBroadPhase, CollisionRule.NoBroadPhase);
            CollisionGroup.DefineCollisionRulesBetweenSets(cgBody[1], cgWheel[1],
                CollisionRule.NoBroadPhase);

            // Same setup for slot 2. Together with slots 0 and 1, that makes three slots for
            // collision groups and snowboard models.
            gBody[2] = new CollisionGroup();
            gWheel[2] = new CollisionGroup();
            cgBody[2].Add(gBody[2]);
            cgWheel[2].Add(gWheel[2]);
            CollisionGroup.DefineCollisionRulesInSet(cgBody[2],
                CollisionRule.NoBroadPhase, CollisionRule.NoBroadPhase);
            CollisionGroup.DefineCollisionRulesBetweenSets(cgBody[2], cgWheel[2],
                CollisionRule.NoBroadPhase);
            
            // One AvatarHandler per controller, with array index 0 to 3 matching PlayerIndex One
            // to Four.
            avatars[0] = new AvatarHandler(PlayerIndex.One);
            avatars[1] = new AvatarHandler(PlayerIndex.Two);
            avatars[2] = new AvatarHandler(PlayerIndex.Three);
            avatars[3] = new AvatarHandler(PlayerIndex.Four);

            // Separate handler for the avatar on the menu screens, apart from the four player
            // slots.
            menuAvatar = new MenuAvatarHandler();

            // -1 means no seed has been chosen, so a seed set before this runs is kept.
            // Random.Next excludes its upper bound, so a new seed falls between 1 and 999999998
            // and is never 0 or -1.
            if (terrainSeed == -1) terrainSeed = r.Next(1, 999999999);

        }
    }
}
