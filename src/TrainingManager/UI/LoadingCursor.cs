/*
 * Shows a 20×20 image on a canvas in place of the system cursor while something loads. initialize
 * must run first to build the image and hide it. startLoading then hides the system cursor and
 * shows the image, and loaded reverses both.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    internal class LoadingCursor : MonoBehaviour
    {
        
        private const float ROTATION_DEGREES = 5;

        
        private Texture2D loadingImage;
        private Canvas canvas;

        public void initialize(Texture2D img, Canvas canv)
        {
            loadingImage = img;
            canvas = canv;
            this.gameObject.AddComponent<CanvasRenderer>();
            this.gameObject.transform.SetParent(canvas.transform);
            // The sprite uses the bottom-left 20×20 pixels of the texture, with its pivot at the
            // centre.
            this.gameObject.AddComponent<Image>().sprite = Sprite.Create(loadingImage, new Rect(Vector2.zero, new Vector2(20, 20)), new Vector2(0.5f, 0.5f));
            RectTransform trans = this.gameObject.GetComponent<RectTransform>();
            trans.sizeDelta = new Vector2(20, 20);
            // Placed at the screen centre measured when initialize runs, using integer division;
            // for example, 1921×1080 gives (960, 540).
            trans.position = new Vector2(Screen.width / 2, Screen.height / 2);
            this.gameObject.SetActive(false);
        }

        public void startLoading()
        {
            Cursor.visible = false;
            this.gameObject.SetActive(true);
        }

        public void loaded()
        {
            Cursor.visible = true;
            this.gameObject.SetActive(false);
        }
    }
}
