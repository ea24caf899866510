/*
 * Enumerations that name the supported products and screen counts. ProductDataSetting builds its
 * entries by casting loop indices to these values, so their order and numbering matter.
 */
namespace TellaDor.Services.ProductService
{
    public class ProductParams
    {
        public enum TProduct
        {
            DEFAULT
            , ST
            , SB
            , LogSim
            , Construsim
            , MS
        }

        public enum TScreenNumber
        {
            NONE
            ,ONE
            , TWO
            , THREE
            , FOUR
        }
    }
}
