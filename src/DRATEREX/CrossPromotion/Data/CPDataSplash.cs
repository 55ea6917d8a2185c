/*
 * Holds an image reference and text for a splash screen, both fixed by the constructor.
 */
namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataSplash
    {
        public readonly string image;
        public readonly string text;
        
        public CPDataSplash(string image, string text)
        {
            this.image = image;
            this.text = text;
        }
    }
}
