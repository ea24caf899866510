using RouteCreator;
using UnityEngine;
using UnityEngine.Events;

namespace TrainingManager
{
    public abstract class EditRoutePanelController : PanelController
    {
        #region Fields

        [SerializeField] protected GameObject propertiesPanel;
        [SerializeField] protected Vector3 buttonSize = new Vector2(195, 28);
        [SerializeField] protected TMPro.TextMeshProUGUI repetitionsButtonText;
        [SerializeField] protected UnityEvent onRouteModified;
        [SerializeField] protected string confirmDeletionText = "locution_1701";

        #endregion

        #region Properties

        protected IRouteEditor RouteEditor { get; private set; }

        #endregion

        #region Public methods

        public void Open(IRouteEditor routeEditor)
        {
            // If the add item panel is open, close it first.
            if (_addItemController.PanelEnabled())
            {
                _addItemController.EnablePanelRecursively(false);
            }
            // Registers this panel as the scene's active item options panel.
            _tmSceneService.ItemOptionsPanel = this;
            RouteEditor = routeEditor;

            // Position it next to cursor
            GetPanelTransform().position = Input.mousePosition;
            CalculatePanelPositions();
            UpdatePanelValues();
        }

        public void EditRoute()
        {
            RouteEditor.Edit();
            // Listeners are notified after the edit, so they see the changed route.
            NotifyRouteModified();
        }

        public void DeleteRoute()
        {
            RouteEditor.Delete();
            NotifyRouteModified();
        }

        public void ShowConfirmPopup()
        {
            // Cancelling only closes the dialog; DeleteRoute runs only on confirm.
            _runtimeDialog.ShowDialog("hud_not_available_title", confirmDeletionText, "", DeleteRoute, _runtimeDialog.Close);
        }

        #endregion

        #region Protected methods

        protected abstract void CalculatePanelPositions();
        protected abstract void UpdatePanelValues();

        // Reposition the Main and Properties panels, so they are within the screen bounds.
        // And also show the Properties panel on the right or left side of the screen, depending on space available.
        protected Vector3 RepositionMainAndPropertiesPanels()
        {
            var mainPos = GetPanelTransform().position;
            var mainSize = GetPanelRectTransform().rect;
            // Move the main panel to the left if its beyond screen.
            if (mainPos.x + mainSize.width > Screen.width)
            {
                mainPos.x -= mainSize.width;
            }

            // If the panel is bigger than remaining size, push it up
            if (mainPos.y - mainSize.height < 0)
            {
                mainPos.y += mainSize.height;
            }

            GetPanelTransform().position = mainPos;

            // Now position properties to be next to the main panel.
            propertiesPanel.transform.localPosition = new Vector2(mainSize.width, 0);
            // Since local and global position are different numbers calculate local pos for right vs left panel position.
            var propertiesLocalPos = propertiesPanel.transform.localPosition;
            // The cast throws InvalidCastException unless propertiesPanel has a RectTransform.
            var propertiesSize = ((RectTransform)propertiesPanel.transform).rect; 
            var propertiesAnchoredPos = new Vector3(propertiesSize.width, 0);
            // Move the properties panel to the left if the main panel and properties panel together are beyond screen.
            if (mainPos.x + mainSize.width + propertiesSize.width + buttonSize.x > Screen.width)
            {
                // Since main window moves for the same amount "propertiesLocalPos.x" is absolute position if right panel was on the right,
                // there will be spacing between them if we move both panels to the left. However if right panel is on the left we just use its size. 
                propertiesLocalPos.x = -propertiesSize.width; 
                propertiesAnchoredPos.x = -mainSize.width; // If we are more left on the screen it is the size of main panel for spacing.
            }
            propertiesPanel.transform.localPosition = propertiesLocalPos;
            // The offset is the properties width when on the right, or minus the main width when
            // on the left.
            return propertiesAnchoredPos; // Return to the caller we need this info.
        }

        protected void NotifyRouteModified()
        {
            // The event may be unassigned, hence the null check.
            onRouteModified?.Invoke();
        }

        #endregion
    }
}
