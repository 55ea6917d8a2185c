/*
 * Immutable title, description, button label and button URL for a rate-the-app prompt, all set
 * once in the constructor without checks.
 */
namespace DRATEREX.CrossPromotion.Data
{
    public class CPDataRateApp
    {
        public readonly string title;
        public readonly string description;
        public readonly string buttonText;
        public readonly string buttonUrl;
        
        public CPDataRateApp(string title, string description, string buttonText, string buttonUrl)
        {
            this.title = title;
            this.description = description;
            this.buttonText = buttonText;
            this.buttonUrl = buttonUrl;
        }
        
        
    }
}
