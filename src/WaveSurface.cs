using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//water damping

public class WaveInstance
{

    private int direction = 1;
    public float height;
    public float amplitude;
    private float initLife;
    private float lifeTime;
    public Vector3 meshVerticy;
    public WaveInstance(float ampl,float speed, Vector3 verticy)
    {
        meshVerticy = verticy;
        amplitude = ampl;
        initLife = 1f / speed / 2;
    }
    public void FixedUpdate()
    {
        lifeTime += Time.deltaTime * direction;
        if (lifeTime > initLife) direction = -1;
        else if (lifeTime < -initLife) direction = 1;
        Vector3 pos = meshVerticy;
        pos.y = lifeTime * amplitude;
        meshVerticy = pos;
        
    }

}

public class WaveSurface : MonoBehaviour
{
    [SerializeField] MeshFilter meshFilter;
    Mesh mesh;

    public Vector3[] vertices;
    Vector3[] newVerticesPosition;
	//mesh vertex points that are already waving
	public List<int> wavingPoints;

    [SerializeField] float speed = 1;
    [SerializeField] float frequency = 1;
    [SerializeField] float amplitude = 1;
    void Awake()
    {
        //Get mesh
        mesh = meshFilter.sharedMesh;
        //Get mesh vertices
        vertices = mesh.vertices;
        //Create new vertices to change to
        newVerticesPosition = vertices;
    }
	
	void Start()
	{
		StartCoroutine(WaveRoutine(70));
	}

    //Trigger callback per frame
    void Update()
    {
        mesh.vertices = newVerticesPosition;
    }

	//This function will add all point around with lastPosition so there will be more ripples
    IEnumerator WaveRoutine(int meshPoint)
    {
        if (meshPoint < vertices.Length && meshPoint > 0)
        {
			if(wavingPoints.Contains(meshPoint) == true)
				yield break;
			wavingPoints.Add(meshPoint);
			WaveInstance wavePoint = new WaveInstance(1f, 0.1f, vertices[meshPoint]);

			yield return new WaitForFixedUpdate();
			
			StartCoroutine(WaveRoutine(meshPoint - 12));
			StartCoroutine(WaveRoutine(meshPoint - 11));
            StartCoroutine(WaveRoutine(meshPoint - 10));
            StartCoroutine(WaveRoutine(meshPoint - 1));
            StartCoroutine(WaveRoutine(meshPoint + 1));
            StartCoroutine(WaveRoutine(meshPoint + 10));
            StartCoroutine(WaveRoutine(meshPoint + 11));
            StartCoroutine(WaveRoutine(meshPoint + 12));
            // The point goes on waving: each fixed step moves it and hands it to the mesh.
            while (true)
            {
                wavePoint.FixedUpdate();
                newVerticesPosition[meshPoint] = wavePoint.meshVerticy;
                yield return new WaitForFixedUpdate();
            }
        }
    }


    //fixes weird glitch in editor where water stays waved after stopping play
    void OnApplicationQuit()
    {
        for (int i = 0; i < vertices.Length; i++)
        {
            newVerticesPosition[i].y = 0;
        }

        mesh.vertices = newVerticesPosition;
    }
    
}
