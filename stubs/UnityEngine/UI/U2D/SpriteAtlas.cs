// Stand-in for Unity's SpriteAtlas: an atlas with no sprites packed.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name) { return null; }
    }
}
