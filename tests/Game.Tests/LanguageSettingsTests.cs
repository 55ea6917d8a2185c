/*
 * Checks the module language loader and the game settings controller through their public calls,
 * events and PlayerPrefs. StartGame rebuilds the lazily made singletons for a chosen system
 * language, so one test can restart the game and see what a restart reads back; settings saved
 * before a restart are expected to survive it. Label builds a UI text whose CrossPromotionLabel
 * translates from the table Load asks for, and loaded counts Load's callbacks.
 */
using System.Collections.Generic;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;
using DRATEREX.Base.Language;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A label translated from the cross-promotion table, as that module's snippets are.</summary>
public class CrossPromotionLabel : DPBaseLanguageTextSnippet
{
    protected override string GetModuleKey() => "DPCrosspromotion";
}

public class LanguageSettingsTests : BaseTest
{
    private const string Module = "DPCrosspromotion";

    /// <summary>The game starts anew: its lazily made singletons are made again on first use.</summary>
    private static void StartGame(SystemLanguage systemLanguage = SystemLanguage.English)
    {
        // Set before the singletons are rebuilt, so the new ones see this language on first use.
        Application.systemLanguage = systemLanguage;
        StartSettingsAfresh();
        // Clears the controller's static custom-toggle default, so a default from an earlier
        // SetupCustomToggle call does not carry over.
        SetStatic(typeof(DPGameSettingsController), "customToggleDefaultState", false);
    }

    private static Text Label(string text, bool autoLocalize = true)
    {
        var go = new GameObject("Label", typeof(RectTransform));
        var label = go.AddComponent<Text>();
        label.text = text;
        // The snippet's autoLocalize field is set by reflection; with false the label keeps its
        // written text even after the table loads.
        go.AddComponent<CrossPromotionLabel>().Set("autoLocalize", autoLocalize);
        return label;
    }

    private int loaded;
    /// <summary>
    /// Passes on LoadModuleLanguage's result: the tests expect true where a file is loaded, and
    /// false where nothing loads and the callback has already run.
    /// </summary>
    private bool Load(string module = Module) => DPBaseLanguageManager.Instance.LoadModuleLanguage(module, () => loaded++);

    [Fact]
    public void ModuleLanguage_LoadsTheModuleTexts_AndLabelsShowTheTranslation()
    {
        StartGame(SystemLanguage.German);
        var early = Label("Off");
        // One frame lets the label's snippet start before any table exists, so the test checks
        // that it still changes once the load finishes.
        EngineHost.Step();

        Assert.True(Load());
        Assert.Equal(0, loaded);
        Assert.True(EngineHost.RunUntil(() => loaded == 1, 1f));
        Assert.Equal("An", DPBaseLanguageManager.Instance.GetModuleLocalizedText(Module, "On"));
        Assert.Equal("Aus", early.text);

        var late = Label("Yes");
        EngineHost.Step();
        Assert.Equal("Ja", late.text);
        Assert.Equal("german", DPBaseLanguageManager.Instance.Language.ToString().ToLower());
    }

    [Theory]
    [InlineData(SystemLanguage.English)]
    [InlineData(SystemLanguage.French)]
    public void ModuleLanguage_InEnglish_OrAnUnknownLanguage_CallsBackAtOnce_AndShowsTextsAsWritten(SystemLanguage system)
    {
        StartGame(system);
        var label = Label("Off");
        EngineHost.Step();

        // For a language without a table, such as French, the manager settles on English, so no
        // load starts and the callback has run before LoadModuleLanguage returns.
        Assert.False(Load());
        Assert.Equal(1, loaded);
        EngineHost.Step(2);
        Assert.Equal(DPBaseLanguage.English, DPBaseLanguageManager.Instance.Language);
        Assert.Equal("On", DPBaseLanguageManager.Instance.GetModuleLocalizedText(Module, "On"));
        Assert.Equal("Off", label.text);
    }

    [Fact]
    public void ModuleLanguage_Rules_MissingFileCallsBack_TablesStayApart_EachRequestIsAnswered_LoadedAnswersAtOnce()
    {
        StartGame(SystemLanguage.Norwegian);
        var untranslated = Label("Off", autoLocalize: false);
        EngineHost.Step();

        // No Norwegian DPBase text is found, yet the callback still comes and the lookup returns
        // the key as written.
        Assert.True(Load("DPBase"));
        Assert.True(EngineHost.RunUntil(() => loaded == 1, 1f));
        Assert.Equal("Off", DPBaseLanguageManager.Instance.GetModuleLocalizedText("DPBase", "Off"));

        var answered = new List<string>();
        DPBaseLanguageManager.Instance.LoadModuleLanguage(Module, () => answered.Add("first"));
        // Two requests for the same module while it loads: each callback must run once, in the
        // order asked.
        DPBaseLanguageManager.Instance.LoadModuleLanguage(Module, () => answered.Add("second"));
        Assert.True(EngineHost.RunUntil(() => answered.Count > 0, 1f));
        EngineHost.Step(2);
        Assert.Equal(new[] { "first", "second" }, answered);
        Assert.Equal("Av", DPBaseLanguageManager.Instance.GetModuleLocalizedText(Module, "Off"));
        // With isCustom set, the same key comes back untranslated although the module table has
        // it.
        Assert.Equal("Off", DPBaseLanguageManager.Instance.GetModuleLocalizedText(Module, "Off", isCustom: true));
        Assert.Equal("Off", untranslated.text);

        Load();
        // A module already loaded calls back at once, without a frame, taking loaded from 1 to 2.
        Assert.Equal(2, loaded);
    }

    [Fact]
    public void GameSettings_ReadsChangesAndSavesModuleStates_RaisesItsEvents_MutesAll_AndResetsToTheStoredSettings()
    {
        StartGame();
        var typed = new List<DPGameSettingsModuleType>();
        var general = 0;
        DPGameSettingsController.OnSettingsDataChangedWithType += typed.Add;
        DPGameSettingsController.OnSettingsDataChanged += () => general++;
        Assert.True(DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.MUSIC));
        Assert.True(DPGameSettingsController.ShouldShowCrossPromotion());

        DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.ADS, false);
        DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.CUSTOM, true);
        // With ads off, cross-promotion is hidden, and the change is written to the settings key
        // in PlayerPrefs at once.
        Assert.False(DPGameSettingsController.ShouldShowCrossPromotion());
        Assert.True(DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.CUSTOM));
        Assert.Contains("\"adsEnabled\":false", PlayerPrefs.GetString("settings"));

        DPGameSettingsController.MuteAll(true);
        // The typed event fires once per changed module: ADS and CUSTOM from the single changes,
        // then MUSIC and SFX from MuteAll; the general event fires once across all three calls.
        Assert.Equal(new[] { DPGameSettingsModuleType.ADS, DPGameSettingsModuleType.CUSTOM, DPGameSettingsModuleType.MUSIC, DPGameSettingsModuleType.SFX }, typed);
        Assert.Equal(1, general);

        StartGame();
        // After a restart the muted sounds, ads off and custom on are read back, so MuteAll(true)
        // saved its change.
        Assert.False(DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.MUSIC));
        Assert.False(DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.SFX));
        Assert.False(DPGameSettingsController.ShouldShowCrossPromotion());
        Assert.True(DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.CUSTOM));

        DPGameSettings.Instance.ChangeModuleState(DPGameSettingsModuleType.MUSIC, true, false);
        // Music is turned on through the instance with its third argument false; the reset returns
        // to the stored settings, where music is muted, so the volume reads 0.
        DPGameSettingsController.ResetToDefaultSettings();
        Assert.False(DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.MUSIC));
        Assert.Equal(0f, AudioVolumeControl.getMusicVolume());
    }

    [Fact]
    public void GameSettings_Rules_MutingForNowIsNotSaved_CustomDefaultOnlyWithoutSavedSettings_PanelsByLowerCaseName_ResetSaves()
    {
        StartGame();
        DPGameSettingsController.MuteAll(false);
        Assert.False(DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.SFX));
        // MuteAll(false) mutes for this run only: no settings key is written.
        Assert.False(PlayerPrefs.HasKey("settings"));

        StartGame();
        DPGameSettingsController.SetupCustomToggle("Night sky", true);
        Assert.True(DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.CUSTOM));
        Assert.Equal("Night sky", DPGameSettings.Instance.customToggleTitle);
        DPGameSettingsController.ChangeModuleState(DPGameSettingsModuleType.CUSTOM, false);
        StartGame();
        DPGameSettingsController.SetupCustomToggle("Night sky", true);
        // Once settings are saved, the default passed here is ignored and the stored off state
        // wins.
        Assert.False(DPGameSettingsController.GetModuleStatus(DPGameSettingsModuleType.CUSTOM));

        foreach (var type in new[] { DPGameSettingsModuleType.SFX, DPGameSettingsModuleType.MUSIC, DPGameSettingsModuleType.ADS, DPGameSettingsModuleType.RESETGAME })
            DPGameSettingsController.EnableUIPanel(type.ToString().ToLower());
        DPGameSettingsController.EnableUIPanel(CPSettingsUIPanels.MusicUIPanel);
        DPGameSettingsController.DisableUIPanel(CPSettingsUIPanels.ShowCrossPromotionUIPanel);
        // The list holds Music once although it is enabled twice, and has no cross-promotion panel
        // after that panel is disabled.
        Assert.Equal(new[] { CPSettingsUIPanels.CustomUIPanel, CPSettingsUIPanels.SFXUIPanel, CPSettingsUIPanels.MusicUIPanel, CPSettingsUIPanels.ResetGamePromotionUIPanel }, DPGameSettings.UIModulePanelList);

        var savedWhenAsked = (string)null;
        DPGameSettings.Instance.MuteAllSounds(false);
        DPGameSettingsController.OnSettingsGameResetProgress += () => savedWhenAsked = PlayerPrefs.GetString("settings");
        DPGameSettingsController.ResetGameProgress();
        Assert.Contains("\"sfxEnabled\":true", savedWhenAsked);
        // The reset event saw the stored settings before the in-memory mute was saved; after
        // ResetGameProgress returns they hold it, so the save follows the event.
        Assert.Contains("\"sfxEnabled\":false", PlayerPrefs.GetString("settings"));
    }
}
