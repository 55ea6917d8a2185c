/*
 * Plays the selection screen's title animation through Animator triggers and shows the title
 * texture for the device language. Enter and Back each reset the other's trigger, so a queued
 * opposite transition does not fire. Enter also schedules the home button two seconds later, and
 * Back cancels that. The OnAnimated method forwards to OnAnimatedIn listeners.
 */
using UnityEngine;
using ZenvoRix;
using DPLanguage = DRATEREX.Base.Language.DPBaseLanguage;
using DPLanguageHelper = DRATEREX.Base.Language.Services.DPBaseLanguageChecker;

public class FactorySelectSplashScreen : MonoBehaviour {

    public System.Action OnAnimatedIn;

    [SerializeField]
    private Renderer titleRender;
    [SerializeField]
    private Texture2D[] languages;

    private Animator animator;
	
    void Awake(){
        animator = GetComponent<Animator>();
        LocalizeTitle();
    }

    void OnAnimated(){
        if (OnAnimatedIn != null){
            OnAnimatedIn();
        }
    }

    public void Animate() {
        animator.SetTrigger ("start");
    }

    public void End() {
        animator.SetTrigger ("end");
    }

    public void Idle() {
        animator.SetTrigger ("idle");
    }

    public void Enter() {
        animator.SetTrigger ("enter");
        animator.ResetTrigger ("back");
        Invoke("ShowHomeButton", 2.0f);
    }

    public void Back() {
        animator.SetTrigger ("back");
        animator.ResetTrigger ("enter");
        CancelInvoke("ShowHomeButton");
    }

    void IdleHint() {
        
    }

    void ShowHomeButton() {
        CandyFactoryUI.ShowWholeButton();
    }

    void LocalizeTitle(){
        DPLanguage language = DPLanguageHelper.GetLanguage();
        // Norwegian devices show the German title.
        if (language == DPLanguage.Norwegian){
            language = DPLanguage.German;
        }
        // Textures are matched by asset name against the language enum name. With no match,
        // English is tried; if that also fails, the title texture is left unchanged.
        bool replaceSuccess = ReplaceLogoTexture(language);
        if (!replaceSuccess){
            ReplaceLogoTexture(DPLanguage.English);
        }
    }
    bool ReplaceLogoTexture(DPLanguage currentLanguage){
        foreach (var item in languages){
            if (currentLanguage.ToString() == item.name){
                titleRender.material.mainTexture = item;
                return true;
            }
        }
        return false;
    }
}
