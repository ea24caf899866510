// Stand-in for Unity's SpriteAtlas: an atlas with no sprites packed.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public bool isVariant { get { return false; } }
        public string tag { get { return name; } }
        public int spriteCount { get { return 0; } }
        public bool CanBindTo(Sprite sprite) { return false; }
        public Sprite GetSprite(string name) { return null; }
        public int GetSprites(Sprite[] sprites) { return 0; }
        public int GetSprites(Sprite[] sprites, string name) { return 0; }
    }
}
