/*
 * Student info descriptor: texts for name, age, gender, CS, CIP, zip and ppuTokens, a photo Image,
 * a ppuGO object and a background Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_StudentInfo : AbstractHComponentDescriptor
    {
        public Text studentName;
        public Text age;
        public Text gender;
        public Text CS;
        public Text CIP;
        public Text zip;
        public Text ppuTokens;
        public Image texturePhoto;
        public GameObject ppuGO;

        public Image background;
    }
}
