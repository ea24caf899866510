using UnityEngine;
using UI = UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Shows the fuel level as a row of images: lit ones are white and the rest are dark grey.
    /// </summary>
    public class GasolineByImageHandler
    {
        HDES_GP_GasolineByImage _descriptor;
        UI.Image[] _images;
        Color darkGrey = new Color(0.2f, 0.2f, 0.2f);
        public GasolineByImageHandler(HDES_GP_GasolineByImage descriptor, UI.Image[] images)
        {
            _descriptor = descriptor;
            _images = images;
        }

        /// <summary>
        /// Darkens every image, which shows an empty gauge while the key is off.
        /// </summary>
        internal void SetInitialValues()
        {
            //De inicio ponemos todas las imagenes con el color oscuro
            foreach (var image in _descriptor.gasolineImages.totalImages)
                image.color = darkGrey;
        }

        /// <summary>
        /// Value is expected in 0 to 1. For example, 0.45 with 10 images rounds to 5 lit images. A
        /// value above 1 would index past the end of the array.
        /// </summary>
        internal void SetGasolineQuantity(float value)
        {
            //Calculamos el valor dependiendo de la cantidad de imagenes que queramos como minimo
            //por lo tanto redondearemos el valor a un numero entero
            int imagesToShow = Mathf.RoundToInt(value * _descriptor.gasolineImages.totalImages.Length); 

            //Pintamos en color blanco las imagenes que se muestran
            for(int i = 0; i < imagesToShow; i++)
                _descriptor.gasolineImages.totalImages[i].color = Color.white;

            //Pintamos de oscuro las imagenes que no se usan
            for (int i = imagesToShow; i < _descriptor.gasolineImages.totalImages.Length; i++)
                _descriptor.gasolineImages.totalImages[i].color = darkGrey;
        }
    }
}
