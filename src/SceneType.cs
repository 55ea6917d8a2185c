/// <summary>
/// The game's scenes; each name is the scene's name in the build.
/// </summary>
public enum SceneType
{
    sceneLoader,
    empty,
    factoryselect,
    resultscreen,
    chocolate,
    chewinggum,
    winegum,
    Startup_Default,
    Startup_Halloween,
    CsParentsPageLandscape,
    CsParentsPagePortrait,
    CsPromoPage,
}
