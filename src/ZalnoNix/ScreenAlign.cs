/*
 * Repositions the object along the camera's right axis so it sits the same fraction of screen
 * width from the right edge at any aspect ratio. It measures the object's distance to the right
 * edge of a reference-aspect band and expresses it as a share of that band's width. It then
 * applies that share to the full current width, all at the object's depth in front of the camera.
 */
namespace ZalnoNix
{
	using UnityEngine;
	
	public class ScreenAlign : MonoBehaviour
	{
		
		//The camera used to position this object
		public Camera cameraToAlignTo;
		public float oldScreenWidth = 1024;
		public float oldScreenHeight = 768;
		
		void Start()
		{
			Vector3 screenRight = cameraToAlignTo.transform.right;
			Vector3 screenForward = cameraToAlignTo.transform.forward;
			
			// Determine current screen aspect ratio (w/h)
			float screenWidth = Screen.width;
			float halfScreenWidth = screenWidth / 2f; // grid coordinates
			float center = screenWidth / 2f;
			float screenAspect = screenWidth / Screen.height;
			
			// Old screen aspect ratio (w/h)
			float oldScreenAspect = oldScreenWidth / oldScreenHeight;
			
			float offsetRatio = screenAspect/oldScreenAspect;
			// This is the half-width of the reference band at the current height: for 1920x1080
			// with 1024x768, offsetRatio is 1.333 and this value is 720, so the band spans screen
			// x 240 to 1680.
			float ScreenOffsetPos = halfScreenWidth / offsetRatio;
			//Depth of this object along the direction the camera is facing.
			float focalDepth = Vector3.Dot(transform.position - cameraToAlignTo.transform.position, screenForward);
			
			//Now get the difference in scene-space coordinates between the left and right
			Vector3 screenLeftPos = new Vector3(center - ScreenOffsetPos, 0f, 0f);
			Vector3 screenRightPos = new Vector3(center + ScreenOffsetPos, 0f, 0f);
			Vector3 cameraLeftPos = cameraToAlignTo.ScreenToWorldPoint(new Vector3(screenLeftPos.x, screenLeftPos.y, focalDepth));
			Vector3 cameraRightPos = cameraToAlignTo.ScreenToWorldPoint(new Vector3(screenRightPos.x, screenRightPos.y, focalDepth));
			float screenSpaceSeparationWidth = Vector3.Dot(cameraRightPos - cameraLeftPos, screenRight);
			
			//We need to get the distance between this object and the right edge in scene-space.
			Vector3 worldSeparationWidth = cameraRightPos;
			float sceneSeparationWidth = Vector3.Dot(worldSeparationWidth - transform.position, screenRight);
			
			//Now find the ratio between screen space and scene space coordinates
			float spaceScale = sceneSeparationWidth / screenSpaceSeparationWidth;
			
			//The same measurement across the full width of the current screen
			Vector3 fullLeftPos = new Vector3(center - halfScreenWidth, 0f, 0f);
			Vector3 fullRightPos = new Vector3(center + halfScreenWidth, 0f, 0f);
			Vector3 cameraFullLeftPos = cameraToAlignTo.ScreenToWorldPoint(new Vector3(fullLeftPos.x, fullLeftPos.y, focalDepth));
			Vector3 cameraFullRightPos = cameraToAlignTo.ScreenToWorldPoint(new Vector3(fullRightPos.x, fullRightPos.y, focalDepth));
			float fullSeparationWidth = Vector3.Dot(cameraFullRightPos - cameraFullLeftPos, screenRight);
			
			Vector3 edgePos = cameraFullRightPos;
			// Turns the share into a world distance, so an object a quarter of the band width from
			// the band's edge ends up a quarter of the full width from the screen edge.
			float scaledSeparationWidth = fullSeparationWidth * spaceScale;
			float edgeSeparationWidth = Vector3.Dot(edgePos - transform.position, screenRight);
			
			// Positive when the object is farther from the real edge than the scaled distance, so
			// the object moves right by the difference.
			Vector3 screenDelta = (edgeSeparationWidth - scaledSeparationWidth) * screenRight;
			
			transform.position = transform.position + screenDelta;
		}
	}
}
