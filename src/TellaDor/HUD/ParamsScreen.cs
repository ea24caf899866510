/*
 * Shows a results list built from title/value pairs, adding the rows one at a time with a delay.
 * SetParams takes the pairs as its first argument, starts a coroutine and selects the exit button.
 * The first pair becomes a total row, shown first with an empty value and replaced with its real
 * value at the end. The last pair goes to the bottom menu, and the pairs in between become generic
 * rows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class ParamsScreen : SpecialScreen
    {
        [SerializeField]
        [FormerlySerializedAs("ExitButton")]
        Button exitButton;
        [SerializeField]
        [FormerlySerializedAs("GenericParamPrefab")]
        GameObject genericParamPrefab;
        [SerializeField]
        [FormerlySerializedAs("TimeParamPrefab")]
        GameObject totalResultParamPrefab;
        [SerializeField]
        GameObject enterParamPrefab;
        [SerializeField]
        GameObject menuRoot;
        [SerializeField]
        GameObject bottonMenu;
        /// <summary>
        /// Delay in seconds before each generic row; the total row and the bottom row are not
        /// delayed.
        /// </summary>
        [SerializeField]
        float waitBetweenRows = 2f;
        DiContainer container;
        Param[] resultsParams;

        [Inject]
        void InitReferences(DiContainer diContainer)
        {
            container = diContainer;
        }


        public override void SetParams(params object[] optionals)
        {
            // Throws if optionals is empty or its first item is not a sequence of string pairs; a
            // null first item passes here and is handled in ShowComponent.
            IEnumerable<KeyValuePair<string, string>> rowsInfo = (IEnumerable<KeyValuePair<string, string>>)optionals[0];

            ShowComponent(rowsInfo);
        }

        private void ShowComponent(IEnumerable<KeyValuePair<string, string>> rowsInfo)
        {
            if (rowsInfo != null)
            {
                StartCoroutine(CreateParamsHUDElement(rowsInfo.ToArray()));
            }

            EventSystem.current.SetSelectedGameObject(exitButton.gameObject);
        }

        private IEnumerator CreateParamsHUDElement(IList<KeyValuePair<string, string>> rowsInfo)
        {
            if (rowsInfo.Count == 0)
            {
                yield break;
            }
            var initialRow = new KeyValuePair<string, string>(rowsInfo[0].Key, string.Empty);
            CreateRow(totalResultParamPrefab, initialRow, 0, menuRoot);

            int i;
            // Only the middle rows are generic. With 5 pairs, indices 1 to 3 are generic rows,
            // index 4 goes to the bottom menu and index 0 is the total.
            for (i = 1; i < rowsInfo.Count - 1; i++)
            {
                yield return new WaitForSeconds(waitBetweenRows);
                CreateRow(genericParamPrefab, rowsInfo[i], i, menuRoot);
            }

            // With one pair, index 0 is both the total row and the bottom row.
            i = rowsInfo.Count - 1;
            CreateRow(enterParamPrefab, rowsInfo[i], i, bottonMenu);

            // The placeholder total row, child 0 of menuRoot, is replaced by one with the real
            // value, so the total value appears last.
            Destroy(menuRoot.transform.GetChild(0).gameObject);
            CreateRow(totalResultParamPrefab, rowsInfo[0], 0, menuRoot);
        }

        private void CreateRow(GameObject prefab, KeyValuePair<string, string> rowInfo, int rowIndex, GameObject menuParent)
        {
            // A null value shows as "-".
            string val = rowInfo.Value ?? "-";
            CreateRow(prefab, rowInfo.Key, val, rowIndex, menuParent);
        }

        private void CreateRow(GameObject prefab, string title, string value, int rowIndex, GameObject menuParent)
        {
            GameObject instance = Instantiate(prefab);
            instance.transform.SetParent(menuParent.transform);
            instance.transform.SetSiblingIndex(rowIndex);
            // Injection after parenting gives the row's components their Zenject dependencies
            // before its fields are set.
            container.InjectGameObject(instance);

            HDES_InfoParam infoComponent = instance.GetComponent<HDES_InfoParam>();
            infoComponent.m_Title.text = title;
            infoComponent.SetParamValue(value);
        }
    }
}
