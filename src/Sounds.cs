/*
 * Gathers the string keys of the game's sounds under named constants, so callers pass
 * Sounds.BasketMove rather than a literal, as the basket does with the sound player's Play. Being
 * const, each value is copied into calling code when that code compiles. The key is the value,
 * which often differs from the name, e.g. TasteIngredientSelet sends TasteIngredientSelect.
 */
using System;

public class Sounds {
	// StampLoop:
	public const String ChocolateAmbient = "ChocolateAmbient";
	/// <summary>
	/// A Loop suffix is only part of the key; nothing in this class makes a sound repeat.
	/// </summary>
	public const String ArmLoop = "ArmLoop";
	public const String ArmMoldChange = "ArmMoldChange";
	public const String ArmMove = "ArmMove";
	public const String ArmShapeChocolate = "ArmShapeChocolate";
	public const String ArmSwitchButton = "ArmSwitchButton";
	public const String BarrelLid = "BarrelLid";
	public const String CenterButton = "CenterButton";
	public const String ChocolateCartMove = "ChocolateCartMove";
	public const String ChocolateDrop = "ChocolateDrop";
	public const String ChocolateKnock = "ChocolateKnock";
	public const String ChocolateMoveDown = "ChocolateMoveDown";
	public const String ChocolateMoveUp = "ChocolateMoveUp";
	public const String ChocolateOnCart = "ChocolateOnCart";
	public const String ChocolateSuck = "ChocolateSuck";
	// END
	public const String ChocolateOut = "ChocolateOut";
	/// <summary>
	/// Keys past the END marker down to the WinegumLoop heading stand outside the StampLoop group.
	/// </summary>
	public const String ColourRefill = "ColourRefill";
	public const String ConveyorOut = "ConveyorOut";
	public const String DecorativeSlideIn = "DecorativeSlideIn";
	public const String DecorativeSlideOut = "DecorativeSlideOut";
	public const String ExitButtonLidClose = "ExitButtonLidClose";
	public const String ExitButtonLidOpen = "ExitButtonLidOpen";
	public const String FruitNutDrop = "FruitNutDrop";
	public const String FruitNutLever = "FruitNutLever";
	public const String FruitNutPickUp = "FruitNutPickUp";
	public const String NozzleSprayLoop = "NozzleSprayLoop";
	public const String NozzleSuck = "NozzleSuck";
	public const String PatternChange = "PatternChange";
	public const String PatternRoll = "PatternRoll";
	public const String PatternSwitchButton = "PatternSwitchButton";
	public const String PipeButton = "PipeButton";
	public const String PipeSuck = "PipeSuck";
	public const String ShapeMoldLever = "ShapeMoldLever";
	public const String Sprinkle = "Sprinkle";
	public const String SprinkleSuckLoop = "SprinkleSuckLoop";
	public const String SprinkleWheel = "SprinkleWheel";
	public const String StampMold = "StampMold";
	public const String StampPattern = "StampPattern";
	public const String TurningStampPattern = "TurningStampPattern";

	// WinegumLoop:
	public const String ArrowLightup = "ArrowLightup";
	public const String Ascending = "Ascending";
	public const String BallBounceMetal = "BallBounceMetal";
	public const String BallBounceNormal = "BallBounceNormal";
	public const String BallBounceOrange = "BallBounceOrange";
	public const String BallBounceRubber = "BallBounceRubber";
	public const String ChewinggumAmbient = "ChewinggumAmbient";
	/// <summary>
	/// Colour, pattern, size and taste machines each have a Closeup and a Startup key; only the
	/// colour pair falls before the END marker.
	/// </summary>
	public const String ColourMachineCloseup = "ColourMachineCloseup";
	public const String ColourMachineStartup = "ColourMachineStartup";
	// END
	public const String Confetti = "Confetti";
	public const String Descending = "Descending";
	public const String ExitTube = "ExitTube";
	public const String ImpactColourDye = "ImpactColourDye";
	public const String MetalPlateImpact = "MetalPlateImpact";
	public const String PatternButton = "PatternButton";
	public const String PatternImpact = "PatternImpact";
	public const String PatternMachineCloseup = "PatternMachineCloseup";
	public const String PatternMachineStartup = "PatternMachineStartup";
	public const String PedalMove = "PedalMove";
	public const String PinballLoop = "PinballLoop";
	public const String PinballShoot = "PinballShoot";
	public const String PinballSucked = "PinballSucked";
	public const String PinsAppear = "PinsAppear";
	public const String SizeMachineCloseup = "SizeMachineCloseup";
	public const String SizeMachineStartup = "SizeMachineStartup";
	public const String SpringShoot = "SpringShoot";
	public const String TasteMachineCloseup = "TasteMachineCloseup";
	public const String TasteMachineStartup = "TasteMachineStartup";
	public const String Tube = "Tube";

	// chewinggum factory
	public const String ChewinggumFruitSplash = "FruitSplash";
	/// <summary>
	/// Like ChewinggumFruitSplash above, the value drops the Chewinggum prefix, so the key sent is
	/// RingLoop.
	/// </summary>
	public const String ChewinggumRingLoop = "RingLoop";
	public const String NozzleGetGum = "NozzleGetGum";
	public const String GumDropSurface = "GumDropSurface";
	public const String WheelTurnOn = "WheelTurnOn";
	public const String WheelTurnOff = "WheelTurnOff";
	public const String ChangeModelButton = "ChangeModelButton";
	public const String BlenderGuide = "BlenderGuide";
	public const String BlenderOn = "BlenderOn";
	public const String MachineSlidesDown = "MachineSlidesDown";
	public const String MachineSlidesIn = "MachineSlidesIn";

	// taste
	public const String TasteIngredientSelet = "TasteIngredientSelect";

	/// <summary>
	/// FireOn sits under the taste heading and FireLoop under size, so the headings do not group
	/// keys by name.
	/// </summary>
	public const String FireOn = "FireOn";

	// size
	public const String FireLoop = "FireLoop";

	// color
	public const String JarSelected = "JarSelected";
	/// <summary>
	/// Jar keys come as a select and put-back pair, as the sprinkle tube and glass button keys do
	/// below.
	/// </summary>
	public const String JarPutBack = "JarPutBack";

	public const String PouringMeltedGum = "PouringMeltedGum";
	public const String NozzlePutGumBack = "NozzlePutGumBack";
	public const String NozzlePutGumDown = "NozzlePutGumDown";

	public const String GumDropInEmptySink = "GumDropInEmptySink";
	public const String CorkLock = "CorkLock";
	public const String CorkSelect = "CorkSelect";
	public const String WaterLoop = "WaterLoop";
	public const String ColorBottleLoop = "ColorBottleLoop";
	public const String ThingsDropInWater = "ThingsDropInWater";

	public const String PlugSelect = "PlugSelect";

	public const String PlugOn = "PlugOn";

	public const String ElectricEffectLoop = "ElectricEffectLoop";

	public const String SprinkleTubeSelect = "SprinkleTubeSelect";

	public const String SprinkleTubePutBack = "SprinkleTubePutBack";
	public const String SprinkleRotate = "SprinkleRotate";
	
	/// <summary>
	/// TransferButtonClick and SpeedUpButtonClick share the ButtonClick ending but are separate
	/// keys.
	/// </summary>
	public const String TransferButtonClick = "TransferButtonClick";
	
	// drying

	public const String BasketMove = "BasketMove";
	/// <summary>
	/// BasketMove, just above, is the key the basket plays on each placement; BasketSlideOut is a
	/// separate key.
	/// </summary>
	public const String BasketSlideOut = "BasketSlideOut";

	// boiling
	public const String BoilingGum = "BoilingGum";

	//waiting melted gum
	public const String AMB_WinegumSelection = "AMB_WinegumSelection";

	//melting chewinggum
	public const String SpeedUpButtonClick = "SpeedUpButtonClick";
	/// <summary>
	/// The constant's Loop suffix is missing from its value, so the key sent is ConveyorFast.
	/// </summary>
	public const String ConveyorFastLoop = "ConveyorFast";

	public const String WinegumSucked = "WinegumSucked";
	public const String GlassBottleAppear = "GlassBottleAppear";
	public const String GlassCorkOut = "GlassCorkOut";
	public const String GlassButtonSelect = "GlassButtonSelect";
	public const String GlassButtonPutBack = "GlassButtonPutBack";
	public const String ElectricSpark = "ElectricSpark";
	
	public const String BackToLogo = "BackToLogo";
	
	public const String Box = "Box";
	
	/// <summary>
	/// Values equal their names throughout this start-screen run, so these keys can be read
	/// straight off the names.
	/// </summary>
	public const String HomeSlideDown = "HomeSlideDown";
	public const String FactoryOpeningScreen = "FactoryOpeningScreen";
	public const String StartScreenAmbientClose = "StartScreenAmbientClose";
	public const String StartScreenAmbientFar = "StartScreenAmbientFar";
	public const String StartScreenAnimationClouds = "StartScreenAnimationClouds";
	public const String StartScreenIdleAndHintAnimation = "StartScreenIdleAndHintAnimation";
	public const String StartScreenSelectionButton = "StartScreenSelectionButton";
	public const String StartTapEnterButton = "StartTapEnterButton";
	
	public const String WinegumFactoryBall = "WinegumFactoryBall";
	public const String WinegumFactorySteam = "WinegumFactorySteam";

	/// <summary>
	/// Three numbered popup keys; choosing among them is left to callers.
	/// </summary>
	public const String Popup1 = "Popup1";
	public const String Popup2 = "Popup2";
	public const String Popup3 = "Popup3";
	
	// Pandas
	public const String CatHello = "CatHello";
	/// <summary>
	/// One hello key per animal, cat through pig.
	/// </summary>
	public const String CowHello = "CowHello";
	public const String HippoHello = "HippoHello";
	public const String MonkeyHello = "MonkeyHello";
	public const String PigHello = "PigHello";

	//title screen
	public const String GreenButton = "GreenButton";

	/// <summary>
	/// From here most values are lower-case words unlike their names, so ResultChewinggum's key is
	/// chewinggumdrop.
	/// </summary>
	public const String ResultChewinggum = "chewinggumdrop";
	public const String ResultWinegum = "winegumdrop";
	public const String ResultChocolate = "chocolatedrop";

	public const String CandyInPlate = "candyinplate";
	/// <summary>
	/// The value here reads candyintable, not a lower-case copy of the name.
	/// </summary>
	public const String CandyOnTable = "candyintable";

	/// <summary>
	/// AnimalChewinggumPop below carries the same value, so both constants send chewinggumpop.
	/// </summary>
	public const String ChewinggumPop = "chewinggumpop";

	public const String ShopBackground = "shopbackground";

	/// <summary>
	/// The matching AnimalFrosty, AnimalSweet, AnimalSour and AnimalSpicy keys below drop the
	/// result prefix: frosty versus resultfrosty.
	/// </summary>
	public const String ResultFrosty = "resultfrosty";
	public const String ResultSweet = "resultsweet";
	public const String ResultSour = "resultsour";
	public const String ResultSpicy = "resultspicy";

	/// <summary>
	/// Panda values repeat those in the Animal group: both byebye constants send byebye, and the
	/// idle, idlerandom and idletap pairs match too, so either constant gives the same key.
	/// </summary>
	public const String PandaByebye = "byebye";
	public const String PandaDontEat = "donteat";
	public const String PandaIdle = "idle";
	public const String PandaRandom = "idlerandom";
	public const String PandaTap = "idletap";
	public const String PandaWelcome = "welcome";

	/// <summary>
	/// Short lower-case keys for animal reactions; several share values with the Panda group above.
	/// </summary>
	public const String AnimalByebye = "byebye";
	public const String AnimalChew = "chew";
	public const String AnimalChewinggumPop = "chewinggumpop";
	/// <summary>
	/// Its value reads chewinggumsuccess in full.
	/// </summary>
	public const String AnimalChewinggumSuccee = "chewinggumsuccess";
	public const String AnimalChocolate = "chocolate";
	public const String AnimalFrosty = "frosty";
	public const String AnimalIdle = "idle";
	public const String AnimalRandom = "idlerandom";
	public const String AnimalTap = "idletap";
	public const String AnimalMouthClose = "mouthclose";
	public const String AnimalMouthIdle = "mouthidle";
	public const String AnimalMouthOpen = "mouthopen";
	public const String AnimalSour = "sour";
	public const String AnimalSpicy = "spicy";
	public const String AnimalSweet = "sweet";
	public const String AnimalWinegum = "winegum";
	public const String AnimalScare = "scare";
	public const String AnimalThankful = "thankful";

	/// <summary>
	/// The Animal prefix is only in the name; the key is BucketImpact.
	/// </summary>
	public const String AnimalBucketImpact = "BucketImpact";

	/// <summary>
	/// Mouse keys stay PascalCase, unlike most Animal keys above.
	/// </summary>
	public const String MouseRun = "MouseRun";
	public const String MouseJumpScared = "MouseJumpScared";
	public const String MouseStandIdle = "MouseStandIdle";

	//theater
	public const String KnockDoor = "S_DoorKnock";
	/// <summary>
	/// Theater values carry an S_ prefix and put the object before the action: OpenDoor sends
	/// S_DoorOpen, as KnockDoor above sends S_DoorKnock.
	/// </summary>
	public const String OpenDoor = "S_DoorOpen";
	public const String Lightning = "S_Lightning";
	public const String SpiderAppear = "S_SpiderAppear";
	public const String SpiderSqueek = "S_SpiderSqueek";
	public const String BatSqueek = "S_BatSqueek";
	
	
	/// <summary>
	/// FootStep shares the S_ prefix though it stands apart from the theater run.
	/// </summary>
	public const String FootStep = "S_FootStep";
	

}
