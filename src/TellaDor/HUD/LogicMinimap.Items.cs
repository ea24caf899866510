using minimap;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// The minimap's items: each bl_MMItemInfo handed to the minimap becomes a MinimapItem whose
    /// icon sits under MMUIRoot.
    /// </summary>
    public partial class LogicMinimap
    {
        /// <summary>
        /// The item prefab every new minimap item is built from (its icon prefab is set on it).
        /// </summary>
        [SerializeField] private MinimapItem _itemPrefab;

        [Inject] private DiContainer _container;

        /// <summary>
        /// Builds a minimap item from the info: it follows info.Target, or stays at info.Position
        /// when there is no target, with the info's icon, colour, size and flags, and puts its icon
        /// under MMUIRoot. An info with neither a target nor a position is not instanced.
        /// </summary>
        public void CreateNewItem(bl_MMItemInfo info)
        {
            if (info.Target == null && info.Position == Vector3.zero)
                return;

            MinimapItem item = _container.InstantiatePrefabForComponent<MinimapItem>(_itemPrefab, transform);
            if (info.Target == null)
                item.transform.position = info.Position;
            item.Target = info.Target;
            item.Icon = info.Sprite;
            item.IconColor = info.Color;
            item.IconSize = info.Size;
            item.IsStatic = info.IsStatic;
            item.IsInteractable = info.Interactable;
            item.Create(MMUIRoot);
        }
    }
}
