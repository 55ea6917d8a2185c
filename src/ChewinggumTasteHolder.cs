/*
 * Counts hits from chewing gum objects and reports to its taster after a set number of them.
 * Initialise must run first, because it stores the taster, fills the hit counter and records the
 * model scale that ShowFull restores. Show, ShowFull and Hide tween the root, model and sprite
 * scales with DOTween and switch the effect particles' emission. The isHidden flag decides whether
 * Hide acts and whether Initialise starts the effects muted.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumTasteHolder : MonoBehaviour {

    [SerializeField]
    private TasteType taste;

    [SerializeField]
    private Color color;

    [SerializeField]
    private int startHitCount = 3;

    private ChewinggumMachineTaster taster;

    [SerializeField]
    private GameObject particles;

    [SerializeField]
    private Transform tasteEffects;

    [SerializeField]
    private Transform particlesTransform;

    [SerializeField]
    private Transform model;
    [SerializeField]
    private Transform sprite;

    private int hitCount;

    private bool isHidden;

    private Vector3 startScale;

    public void Initialise(ChewinggumMachineTaster _taster) {

        taster = _taster;
        hitCount = startHitCount;
        startScale = model.localScale;

        foreach( ParticleSystem part in tasteEffects.GetComponentsInChildren<ParticleSystem>())
		{
            part.Play();
            if(isHidden)
            {
                part.enableEmission = false;
            }
		}
    }

    void Hit() {
        SpawnParticles();
        hitCount--;
        // Every hit spawns particles. With startHitCount 3, the third hit resets the count to 3
        // and calls AddedTaste. A start count of zero or less steps below zero and never reaches
        // this branch.
        if (hitCount == 0) {
            hitCount = startHitCount;
            taster.AddedTaste(this);
        }
    }

    public void ShowFull()
    {
        hitCount = startHitCount;
        // The collider comes back only when the model tween finishes, 0.5 s later.
        model.DOScale(startScale, 0.5f).OnComplete(()=>
		{
			GetComponent<Collider>().enabled = true;
		});
		sprite.DOScale(0.0f, 0.5f);
        

        foreach( ParticleSystem part in tasteEffects.GetComponentsInChildren<ParticleSystem>())
		{
			part.enableEmission = true;
		}
        isHidden = false;
        
    }

    public void Show()
    {
        // Unlike ShowFull, this leaves the collider as it is, so after Hide it stays disabled.
        transform.DOScale(1, 0.5f);
        model.DOScale(0, 0.5f);
        sprite.DOScale(1, 0.5f);

        foreach( ParticleSystem part in tasteEffects.GetComponentsInChildren<ParticleSystem>())
		{
		   part.enableEmission = false;
		}
        isHidden = false;
    }

    public void Hide()
    {
        if(!isHidden)
        {
            // The collider goes off at once, before the shrink tweens end.
            GetComponent<Collider>().enabled = false;
            transform.DOScale(0, 0.5f);
            model.DOScale(0, 0.5f);
        
            sprite.DOScale(0, 0.5f);
            
            foreach( ParticleSystem part in tasteEffects.GetComponentsInChildren<ParticleSystem>())
            {
               part.enableEmission = false;
            }
            isHidden = true;
        }        
    }

    void OnCollisionEnter(Collision collision) {
        if (collision.gameObject.GetComponent<Chewinggum>()) {
            Hit();
        }
    }
 
    void SpawnParticles() {
        // Clones the template at its own pose, parents the clone beside particlesTransform and
        // destroys it after 50 seconds.
        GameObject newParts = Instantiate(particles, particles.transform.position, particles.transform.rotation);
        newParts.transform.parent = particlesTransform.parent;
        ParticleSystem[] parts = newParts.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem part in parts) {
            part.Play();
        }
        ChewinggumSounds.Play("FruitSplash");
        Destroy(newParts, 50);
    }

    public TasteType GetTaste() {
        return taste;
    }

    public Color GetColor() {
        return color;
    }
}
