/*
 * Defines a plain record of image-drawing flags and static helpers around it. The helpers are a
 * cached camera choice, factories that fill the record, and a mapping from a world point to texel
 * coordinates on a collider's texture. That mapping takes its ray from DetermineCamera.
 */
using UnityEngine;

namespace Custom
{
    public class Image
    {
        public Texture2D texture;
        public Vector2 position;
        public bool replace;
        public bool drawOnEmpty;
        public bool modifyAlpha;
        public bool cutout;
    }
    
    public class DrawerStatic
    {
        private static Camera cameraToUse;

        public static Camera DetermineCamera()
        {
            // The choice stays cached, but Unity's null check lets a destroyed camera be replaced.
            if (cameraToUse != null) return cameraToUse;

            if (Camera.main != null)
            {
                cameraToUse = Camera.main;
            }
            else
            {
                // Without a main camera, the last enabled camera in the list wins; if none is
                // enabled the result is null.
                foreach (Camera cam in Camera.allCameras)
                {
                    if (cam.enabled) cameraToUse = cam;
                }
            }
            return cameraToUse;
        }

        public static Custom.Image DrawImage(Vector2 position, Texture2D texture, bool drawOnEmpty, bool modifyAlpha)
        {
            Custom.Image image = new Custom.Image();
            image.position = position;
            image.texture = texture;
            image.replace = false;
            image.drawOnEmpty = drawOnEmpty;
            image.modifyAlpha = modifyAlpha;
            image.cutout = false;
            return image;
        }



        public static Custom.Image CutoutImage(Vector2 position, Texture2D texture)
        {
            Custom.Image image = new Custom.Image();
            image.position = position;
            image.texture = texture;
            image.replace = false;
            // drawOnEmpty and modifyAlpha keep their default false here.
            image.cutout = true;
            return image;
        }

        public static bool GetTexelFromWorldPoint(Vector3 worldPosition, out Vector2 texelPosition, Collider collider, Material material)
        {
            Camera cam = Custom.DrawerStatic.DetermineCamera();
            // The point goes to screen space and back to a ray, so the hit follows the camera's
            // line of sight through it.
            Vector3 screenPosition = cam.WorldToScreenPoint(worldPosition);
            Ray ray = cam.ScreenPointToRay(screenPosition);
            texelPosition = new Vector2();
            RaycastHit hit;

            if (collider.Raycast(ray, out hit, float.MaxValue))
            {
                texelPosition = new Vector3(hit.textureCoord.x, hit.textureCoord.y);
                // Multiplies the UV by the texture size: UV (0.25, 0.5) on a 512 by 256 main
                // texture gives texel (128, 128). On a miss the output stays zero and the method
                // returns false.
                texelPosition.x = texelPosition.x * material.mainTexture.width;
                texelPosition.y = texelPosition.y * material.mainTexture.height;
                return true;
            }
            else
            {
                return false;
            }
        }    
    }
}
