/*
 * One wall of the pattern machine. When the tracked gum hits it, the gum is sent at speed 10
 * toward a random neighbour wall if the machine allows bumping, otherwise toward the button. The
 * wall then stamps the selected pattern texture onto the gum, jolts its pad and spawns particles.
 * Its collider is enabled only between GumEntered and GumExit.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumPatternWall : MonoBehaviour 
{
	[SerializeField] private ChewinggumPatternWall[] neighbours;
	[SerializeField] private GameObject particles;
	[SerializeField] private Transform pad;
	[SerializeField] private Color particlesColor = Color.white;
	[SerializeField] private float movement;

	private Vector3 buttonPosition;
	private Collider mCollider;
	private ChewinggumMachinePattern machine;
	private float pushingForce;
	private Chewinggum gum;

	public void Initialise(ChewinggumMachinePattern machine, ChewinggumPatternButton button, float _pushingForce)
	{
		this.machine = machine;
		buttonPosition = button.transform.position;
		pushingForce = _pushingForce;
		mCollider = GetComponent<Collider>();
	}

	public void GumEntered(Chewinggum newGum)
	{
		gum = newGum;
		mCollider.enabled = true;
	}

	public void GumExit()
	{
		gum = null;
		mCollider.enabled = false;
	}

	private void OnCollisionEnter(Collision col)
	{
		Chewinggum gum = col.gameObject.GetComponent<Chewinggum>();
		// Reacts only to the gum this wall was told about.
		if(gum == this.gum)
		{
			Vector3 velocity;
			if(machine.CanBump())
			{
				ChewinggumPatternWall newWall = neighbours[UnityEngine.Random.Range(0, neighbours.Length)];
				velocity = newWall.transform.position - gum.MyTransform.position;
			}
			else
			{
				gum.MyRigidbody.velocity = Vector3.zero;
				velocity = buttonPosition - gum.MyTransform.position;
			}

			// Overwrites the velocity, so the gum leaves at 10 units per second whatever its
			// incoming speed.
			gum.MyRigidbody.velocity = velocity.normalized * 10;
			gum.AddPattern(machine.GetSelectedPattern().GetPatternTexture());
			// The pad moves `movement` along its forward over 0.1 s, then returns to local zero.
			pad.DOMove(pad.position + pad.forward * movement, 0.1f).OnComplete(() => pad.DOLocalMove(Vector3.zero, 0.1f));
			SpawnParticles();
		}
	}

	public void SpawnParticles()
	{
		GameObject particles = Instantiate(this.particles, pad.position, pad.rotation);
		ParticleSystem ps = particles.GetComponent<ParticleSystem>();
		ps.startColor = particlesColor;
		ChewinggumSounds.Play("PatternImpact");
		int id = (int) machine.GetSelectedPattern().GetPattern();

		// The id picks an offset in a three-wide, two-high grid; id 4 gives x = 1/3 and y = 0.
		float x = (id%3) * 0.3333333f;
		float y = 0.5f - (id/3) * 0.5f;

		ps.GetComponent<Renderer>().material.mainTextureOffset = Vector2.right * x + Vector2.up * y;
		ps.Play();
		// The spawned copy is destroyed once the system's duration ends.
		Destroy(particles, ps.duration);
	}

	public ChewinggumPatternWall[] GetNeighbours()
	{
		return neighbours;
	}
}
