/*
 * Moves the object horizontally so that its offset from where a reference-aspect screen edge now
 * falls becomes its offset from the real left or right screen edge.
 */
using UnityEngine;

public class OrthoScreenAlign : MonoBehaviour 
{
	public enum AlignSide
	{
		Left, Right
	}

	[SerializeField]
	private AlignSide align;
	
	//The camera used to position this object
	public Camera cameraToAlignTo;
	public float normalScreenWidth = 1024;
	public float normalScreenHeight = 768;
	
	void Start()
	{
		bool buildLeftUI = align == AlignSide.Left;
		
		float uiWidth = normalScreenWidth / 2f; // grid coordinates
		float widthPercentOfScreen = uiWidth / (Screen.width / 2f);
				
		float centerScreenX = Screen.width / 2f;
		float screenMiddleX = Screen.width / 2f;
		float screenRatio = Screen.height / (float)Screen.width;
		float newScreenRatio = normalScreenHeight / normalScreenWidth; // should be 0.75
		float screenRatio2 = screenRatio / newScreenRatio;
				
		// This is half the reference width scaled to the current height: on 1920x1080 with
		// 1024x768, screenRatio2 is 0.75 and uiGridWidth is 720, so the left reference edge lands
		// at screen x 240.
		float uiGridWidth = centerScreenX * screenRatio2;
		
		Vector3 referenceEdgeScreenPoint = new Vector3( buildLeftUI ? screenMiddleX - uiGridWidth : screenMiddleX + uiGridWidth, 0f, 0f);

		Vector3 referenceEdgeWorldPoint = cameraToAlignTo.ScreenToWorldPoint (referenceEdgeScreenPoint);
		float distance = transform.position.x - referenceEdgeWorldPoint.x;
		
		// Left resolves to screen x 0 and Right to Screen.width.
		Vector3 uiGridCoordinate = new Vector3(buildLeftUI ? screenMiddleX - centerScreenX : screenMiddleX + centerScreenX, 0, 0);
		Vector3 uiWorldCoord = cameraToAlignTo.ScreenToWorldPoint (uiGridCoordinate);
		Vector3 pos = transform.position;
		pos.x = uiWorldCoord.x + distance; // keep offset the same
		transform.position = pos;
		
		GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.transform.position = referenceEdgeWorldPoint;
	}
}
