/*
 * Shows the current student's details in a HUD panel: name, age, gender, token balance,
 * identifiers, postal code and photo. ShowComponent can reposition the panel and toggle its
 * background from HUDInfoScreenData, then fills the fields from the context's CurrentStudent
 * through PopulateComponent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Zenject;
using System.IO;
using System;
using TellaDor.Services;
using TellaDor.ZMS;
using TellaDor.Configuration;

namespace TellaDor.HUD {
    public class HCOM_StudentInfo : AbstractHComponent {

        [Inject]
        private IContextService _context;

        protected HDES_StudentInfo studentInfoDescriptor;

        /// <summary>
        /// Panel position captured on the first show that carries screen data; it stays null until
        /// then.
        /// </summary>
        private Vector3? _basePosition;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            base.InitializeComponent(screen, descriptor);
            this.studentInfoDescriptor = (HDES_StudentInfo) descriptor;
        }

        public override void ShowComponent(object screenData) {
            HUDInfoScreenData screenSetting = screenData as HUDInfoScreenData;
            if (screenSetting != null) {
                // The screen's position is added to the panel's original position, so each show with
                // screen data places the panel at the same spot.
                if (!this._basePosition.HasValue) {
                    this._basePosition = this.gameObject.GetComponent<RectTransform>().localPosition;
                }
                Vector3 pos = this._basePosition.Value + screenSetting.position;
                this.gameObject.GetComponent<RectTransform>().localPosition = pos;
                this.studentInfoDescriptor.background.gameObject.SetActive(screenSetting.background);
            }
            this.PopulateComponent(this._context.CurrentStudent);
        }

        public void PopulateComponent(IStudent studentInfo) {

            if (studentInfo != null) {
                // Only the guest placeholder name is localized, and real names are shown as
                // stored. Gender 0 maps to the male text and any other value to the female text.
                this.studentInfoDescriptor.studentName.text = studentInfo.Name.Equals("menu_guest") ? Localization.Get(studentInfo.Name) : studentInfo.Name;
                this.studentInfoDescriptor.age.text = studentInfo.Age.ToString();
                this.studentInfoDescriptor.gender.text = Localization.Get((studentInfo.Gender == 0) ? "menu_male" : "menu_female");


                string tokenAmount = _context.GetVariableValue<string>("Tokens");

                // The token row is hidden when the variable is null, empty or negative. A
                // non-numeric string makes Int32.Parse throw.
                if (tokenAmount != null && !tokenAmount.Equals("") && Int32.Parse(tokenAmount) >= 0) {
                    this.studentInfoDescriptor.ppuTokens.text = tokenAmount; //might possibly change on resuming session
                } else {
                    this.studentInfoDescriptor.ppuGO.SetActive(false);
                }

                // The CIP label falls back from CIP to Email and then to a dash, while the CPF and
                // ZIP labels fall back straight to a dash.
                if (studentInfo.CIP != null && !string.IsNullOrEmpty(studentInfo.CIP)) {
                    this.studentInfoDescriptor.CIP.text = studentInfo.CIP;
                } else {
                    if (studentInfo.Email != null && !string.IsNullOrEmpty(studentInfo.Email)) {
                        this.studentInfoDescriptor.CIP.text = studentInfo.Email;
                    } else {
                        this.studentInfoDescriptor.CIP.text = "-";
                    }
                }

                if (studentInfo.CPF != null && !string.IsNullOrEmpty(studentInfo.CPF)) {
                    this.studentInfoDescriptor.CS.text = studentInfo.CPF;
                } else {
                    this.studentInfoDescriptor.CS.text = "-";
                }

                if (studentInfo.ZIP != null && !studentInfo.ZIP.Equals("")) {
                    this.studentInfoDescriptor.zip.text = studentInfo.ZIP;
                } else {
                    this.studentInfoDescriptor.zip.text = "-";
                }



                Texture2D sprite;


                // The base64 photo is decoded only once, because the texture is cached on the
                // student. LoadImage resizes the 0x0 texture to the decoded image size.
                if (studentInfo.PhotoTexture == null && !string.IsNullOrEmpty(studentInfo.Photo)) {
                    sprite = new Texture2D(0, 0);
                    byte[] getImageAsByteArray = Convert.FromBase64String(studentInfo.Photo);
                    sprite.LoadImage(getImageAsByteArray);

                    studentInfo.PhotoTexture = sprite;
                }

                sprite = studentInfo.PhotoTexture;

                if (sprite != null) {
                    // A new sprite covering the whole texture, with a centred pivot, is built on
                    // every populate.
                    this.studentInfoDescriptor.texturePhoto.overrideSprite = Sprite.Create(sprite, new Rect(0, 0, sprite.width, sprite.height), new Vector2(0.5f, 0.5f));
                }
            }

        }

        /// <summary>
        /// Clears the override sprite so the panel no longer holds a sprite built from the student
        /// photo.
        /// </summary>
        void OnDestroy() {
            this.studentInfoDescriptor.texturePhoto.overrideSprite = null;
        }

    }
}
