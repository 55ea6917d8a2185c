/*
 * Holds the backend key strings that name the news and promotion modules.
 */
namespace DRATEREX.CrossPromotion
{
    /// <summary>
    ///   <para>Class contaning all name of Modules for CrossPromo packages </para>
    /// </summary>
    public class CPModulesBackEndNames
    {
        public const string NewsModule = "newsModule";
        public const string PromotionModule = "promotionModule";
    }
}
