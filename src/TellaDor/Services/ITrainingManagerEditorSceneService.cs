/*
 * Editor scene service for building exercises. It creates and deletes items by type, creates user
 * and traffic routes, shows move, rotation and scale gizmos, runs commands with undo and redo, and
 * starts a hash check of a script path into an input field.
 */
using TMCommand;
using TMPro;
using UnityEngine;

namespace TellaDor.Services
{
    public interface ITrainingManagerEditorSceneService : ISceneService
    {
        GameObject CreateItem(GameObject prefab, TMItemType type, Vector3 position, Quaternion q);
        void CreateUserVehicleRoute();
        /// <summary>
        /// Takes any IEnumerable of vehicle ids, so both arrays and lists fit.
        /// </summary>
        void CreateTrafficRoute(System.Collections.Generic.IEnumerable<VehicleFactory.TrafficVehicleInfo.Id> trafficVehicles);

        void DeleteItem(GameObject item, TMItemType itemType, string guid = "");

        void ShowMoveGizmo(GameObject targetObject);
        void ShowRotationGizmo(GameObject targetObject);
        void ShowScaleGizmo(GameObject targetObject);
        bool IsItemSelected();

        bool GizmoShowing { get; set; }

        void CreateSelectedItem(Vector3 ground);
        /// <summary>
        /// Switches whether CreateSelectedItem-style creation happens on click; CreateSelectedItem
        /// itself takes a ground position.
        /// </summary>
        void EnableCreateOnClick(bool enable);

        PanelController ItemOptionsPanel { get; set; }
        void HideItemOptionsPanel();

        void Execute(ITMCommand command); // Execute command and store it for undo.
        void Undo();
        void Redo();

        void StartCheckingHash(string scriptPath, TMP_InputField textArea);


    }
}
