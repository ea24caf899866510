/*
 * Component that holds a ListViewInfractionsPraxis reference so other code can reach the list.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class InfractionsDialog : MonoBehaviour
    {
        public ListViewInfractionsPraxis ListViewInfractions;
    }
}
