/*
 * Places a UI icon on a minimap for a world target and keeps it updated. Create instantiates the
 * icon prefab under the given UI root, defaults the target to this transform, and can add
 * interaction components. It then starts a coroutine that runs every 0.1 s. Each pass projects the
 * target through the injected minimap service's camera into the root's centred coordinates, clamps
 * or hides the icon past the edges, eases its size and turns it with the target's heading.
 * OnEnable restarts the loop only after Create, and OnDestroy stops it and destroys the icon.
 */
using System.Collections;
using Tellador.DynamicObject;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace minimap
{
	public class MinimapItem : MonoBehaviour
	{
		[Separator("TARGET")]
		[Tooltip("UI Prefab")]
		[SerializeField] private GameObject _graphicPrefab;
		[Tooltip("Transform to UI Icon will be follow")]
		[SerializeField] private Transform  _target;
		[Tooltip("Custom Position from target position")]
		[SerializeField] private Vector3    _offSet   = Vector3.zero;
		[Space(5)]
		[Separator("ICON")]
		[SerializeField] private Sprite _icon;
		[SerializeField] private Color  _iconColor = new Color(1, 1, 1, 0.9f);
		[SerializeField] private float  _iconSize  = 20;
		[Space(5)]
		[Separator("SETTINGS")]
		[Tooltip("Can Icon show when is off screen?")]
		[CustomToggle("Off Screen")]
		[SerializeField] private bool  _showOffScreen = false;
		[SerializeField] private float _offScreenSize = 0;
		[SerializeField] private float _borderOffScreen = 0.01f;

		

		private Image      Graphic;
		private RectTransform RectRoot;
		private GameObject cacheItem;
		
		private bool _initialized;
		
		[Inject]
		private IMiniMapService _miniMapService;
		[SerializeField] private bool _isStatic;
		[SerializeField] private bool _isInteractable;
		public Vector3 TargetPosition
		{
			// Y is zeroed so the target's height does not shift the projection; a null target maps
			// to the world origin.
			get { return _target == null ? Vector3.zero : new Vector3(_target.position.x, 0 , _target.position.z) ; } //ignore y
		}

		public Sprite Icon
		{
            get { return _icon; }
			set { _icon = value; }
		}
		public Color IconColor
		{
			get { return _iconColor; }
			set { _iconColor = value; }
		}
        public float IconSize
        {
            get { return _iconSize; }
            set { _iconSize = value; }
        }
		public Transform Target
		{
			get { return _target; }
			set { _target = value; }
		}

		public bool IsStatic
		{
			get { return _isStatic; }
			set { _isStatic = value; }
		}

		public bool IsInteractable
		{
			get { return _isInteractable; }
			set { _isInteractable = value; }
		}

		private void OnDestroy()
		{
			StopAllCoroutines();
			if (cacheItem != null)
			{
				Destroy(cacheItem);
			}
		}

        /// <summary>
        /// Unity stops coroutines when the GameObject is deactivated, so reactivating restarts the
        /// loop. Before Create has run there is no icon, so nothing starts.
        /// </summary>
        private void OnEnable()
		{
			if (_initialized)
			{
				StartCoroutine(UpdatePosition());
			}
        }

        public void Create(RectTransform uiRoot)
        {
	        CreateIcon(uiRoot);
	        StartCoroutine(UpdatePosition());
        }

        void CreateIcon(RectTransform minimapUIRoot)
        {
	        // The instantiated icon is owned by this component; OnDestroy destroys it along with
	        // the tracked object.
	        cacheItem = Instantiate(_graphicPrefab);
            RectRoot = minimapUIRoot;

            Graphic = cacheItem.GetComponent<Image>();
            // With no sprite set, the prefab keeps its own sprite and color; _iconColor is applied
            // only together with a sprite.
            if (_icon != null)
            {
				Graphic.sprite = _icon;
				Graphic.color = _iconColor;
			} 

            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            cacheItem.transform.SetParent(minimapUIRoot.transform, false);
            Graphic.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            if (_target == null)
            {
            	_target = GetComponent<Transform>();
            }

            // Interactable icons move to the UI layer and get an EventTrigger and a
            // MinimapUserVehicleRotation. This happens after the target fallback, so the added
            // component always receives a non-null target.
            if (_isInteractable)
            {
	            cacheItem.layer = LayerMask.NameToLayer("UI");
				cacheItem.AddComponent<EventTrigger>();
				var userVehicleRotation = cacheItem.AddComponent<MinimapUserVehicleRotation>();
				userVehicleRotation.Target = _target;
            }
			
			_initialized = true;
        }
        

        private IEnumerator UpdatePosition()
        {
            while (_initialized && !Graphic.IsDestroyed())
            {
                RectTransform cacheRT = Graphic.GetComponent<RectTransform>();

                Vector3 targetCachePos = TargetPosition + _offSet;
                var viewportPoint = _miniMapService.MiniMap.MinimapCamera.WorldToViewportPoint(targetCachePos);
                // Converts viewport coordinates (0 to 1) into coordinates centred on the root. For
                // a 200×100 root, viewport (0.75, 0.5) becomes (150 − 100, 50 − 50) = (50, 0).
                Vector2 cachePos = new Vector2(viewportPoint.x * RectRoot.sizeDelta.x - (RectRoot.sizeDelta.x * 0.5f), viewportPoint.y * RectRoot.sizeDelta.y - (RectRoot.sizeDelta.y * 0.5f));
                
                float cacheSize = _iconSize;
                if (IsOffScreen(cachePos))
                {
                    if (_showOffScreen)
                    {
                        // Pins the icon just inside the edge. For a width of 200 with a border of
                        // 0.01, x is clamped to the range −99.99 to 99.99.
                        cachePos.x = Mathf.Clamp(cachePos.x, -(RectRoot.sizeDelta.x * 0.5f - _borderOffScreen), RectRoot.sizeDelta.x * 0.5f - _borderOffScreen);
                        cachePos.y = Mathf.Clamp(cachePos.y, -(RectRoot.sizeDelta.y * 0.5f - _borderOffScreen), RectRoot.sizeDelta.y * 0.5f - _borderOffScreen);
                        
                        cacheSize = _offScreenSize;
                    }
                    else
                    {
                       // A target size of 0 makes the icon shrink gradually through the Lerp below
                       // instead of vanishing at once.
                       cacheSize = 0;
                    }
                }
                else
                {
                    cacheSize = _iconSize;
                }
                
                 
                cacheRT.anchoredPosition = cachePos;
                // The Lerp factor is the last frame's deltaTime times 8, applied once per 0.1 s
                // pass. At 60 fps that is about 0.133, so each pass closes roughly 13% of the
                // remaining size gap.
                cacheRT.sizeDelta = Vector2.Lerp(cacheRT.sizeDelta, new Vector2(cacheSize, cacheSize), Time.deltaTime*8);

                if (!_isStatic)
                {
	                Vector3 cacheRotation = Vector3.zero;
	                // Negating the target's yaw around Z turns the icon on the top-down map the
	                // same way the target faces.
	                cacheRotation.z = -_target.transform.eulerAngles.y;
	                cacheRT.eulerAngles = cacheRotation;
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
        

        /// <summary>
        /// For a root width of 200 with border 0.01, x counts as off screen at 99.99 or above, or
        /// at −100.01 or below; y uses the root height the same way.
        /// </summary>
        private bool IsOffScreen(Vector2 position)
        {
            return position.x >= RectRoot.sizeDelta.x * .5f - (_borderOffScreen) || position.y >= RectRoot.sizeDelta.y * .5f - (_borderOffScreen) ||
                position.x <= -(RectRoot.sizeDelta.x * .5f) - (_borderOffScreen) || position.y <= -(RectRoot.sizeDelta.y * .5f) - (_borderOffScreen);
        }
	}
}
