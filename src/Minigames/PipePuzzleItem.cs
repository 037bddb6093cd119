/*
 * Represents one rotatable pipe tile and reports which sides it opens on. The openings are kept as
 * a bitmask rebuilt from the world positions of its Connector transforms, on Awake and after each
 * rotation. A click starts a quarter-turn tween. When the turn finishes, the mask is rebuilt and
 * the static OnRotateEnd event lets the controller recompute the path, which sets Connected to
 * spawn or remove the highlight effect.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Minigames
{
    public class PipePuzzleItem : MonoBehaviour
    {

        public List<Transform> Connectors = new List<Transform>();
        public Transform ConnectedItemEffectPrefab;
        private Transform ConnectedItemEffect;

        /// <summary>
        /// One bit per side, so a straight horizontal pipe has Left|Right = 3, and a pipe opening
        /// right and up has Right|Top = 6.
        /// </summary>
        public enum ConnectionPropertiesBits
        {
            Left = 1 << 0,
            Right = 1 << 1,
            Top = 1 << 2,
            Bottom = 1 << 3
        }
        private int ConnectionProperties;

        /// <summary>
        /// True while the quarter-turn tween runs, so clicks during it are ignored and turns cannot
        /// overlap.
        /// </summary>
        private bool IsRotation = false;

        public delegate void RotateEndHandler(PipePuzzleItem item);
        public static event RotateEndHandler OnRotateEnd;

        private bool _connected;
        public bool Connected
        {
            get
            {
                return _connected;
            }
            set
            {
                // Only a real change calls OnConnect or OnUnconnect, so repeated true assignments
                // during the path flood spawn one effect.
                if (value != _connected)
                {
                    _connected = value;
                    if (_connected)
                        OnConnect();
                    else
                        OnUnconnect();
                }
            }
        }

        // Use this for initialization
        void Start()
        {

        }

        void Awake()
        {
            UpdateConnectionsProperties();
        }

        void OnEnable()
        {
            var clickable = GetComponent<PRIRATIX.ClickableObject>();
            if (clickable)
            {
                clickable.OnClick += OnClick;
            }
        }

        void OnDisable()
        {
            var clickable = GetComponent<PRIRATIX.ClickableObject>();
            if (clickable)
            {
                clickable.OnClick -= OnClick;
            }
        }

        private bool OnClick(PRIRATIX.ClickableObject obj)
        {
            // A click during a running turn is dropped, not queued.
            if (!IsRotation)
                StartCoroutine(Rotation());
            return true;
        }

        IEnumerator Rotation()
        {
            // Rotates by -90 degrees about z over 0.5 s. The wait below matches the tween length,
            // so connectors are read at their final positions.
            var newAngle = new Vector3(transform.rotation.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z - 90);
            transform.DOLocalRotate(newAngle, 0.5f);
            IsRotation = true;
            yield return new WaitForSeconds(0.5f);
            IsRotation = false;
            UpdateConnectionsProperties();
            // With no subscriber, nothing learns of the turn, so an error is logged instead.
            if (OnRotateEnd != null)
                OnRotateEnd(this);
            else
                Debug.LogError("PipePuzzle Controller are not subscribed");
        }

        private void UpdateConnectionsProperties()
        {
            ConnectionProperties = 0;
            foreach (var connector in Connectors)
            {
                // Offsets are in world space with a 0.1 tolerance: a connector at (+0.5, 0.03)
                // from the centre sets Right, one at (0.02, -0.5) sets Bottom, and one at (0.5,
                // 0.5) sets nothing. Left and Right exclude each other for one connector, while
                // Top and Bottom are tested separately.
                var connectionVector = connector.position - transform.position;
                if (connectionVector.x < -0.1f && connectionVector.y < 0.1f && connectionVector.y > -0.1f)
                {
                    ConnectionProperties = ConnectionProperties | (int)ConnectionPropertiesBits.Left;
                }
                else if (connectionVector.x > 0.1f && connectionVector.y < 0.1f && connectionVector.y > -0.1f)
                {
                    ConnectionProperties = ConnectionProperties | (int)ConnectionPropertiesBits.Right;
                }
                if (connectionVector.y > 0.1f && connectionVector.x < 0.1f && connectionVector.x > -0.1f)
                {
                    ConnectionProperties = ConnectionProperties | (int)ConnectionPropertiesBits.Top;
                }
                if (connectionVector.y < -0.1f && connectionVector.x < 0.1f && connectionVector.x > -0.1f)
                {
                    ConnectionProperties = ConnectionProperties | (int)ConnectionPropertiesBits.Bottom;
                }
            }
        }

        public void OnConnect()
        {
            //This pipe was connected
            if (ConnectedItemEffectPrefab != null)
            {
                // The effect is parented with worldPositionStays false, so it keeps its
                // prefab-local offset relative to this pipe.
                ConnectedItemEffect = (Transform)Instantiate(ConnectedItemEffectPrefab);
                if (ConnectedItemEffect == null)
                {
                    Debug.LogError("Error instantiate effect for connectd item " + gameObject.name + " from prefab!");
                }
                else
                {
                    ConnectedItemEffect.SetParent(transform, false);
                }
            }
        }


        public void OnUnconnect()
        {
            if (ConnectedItemEffect != null)
            {
                // Only the most recently spawned effect is tracked, and it is destroyed here when
                // the pipe loses its connection.
                DestroyObject(ConnectedItemEffect.gameObject);
            }
        }

        public bool CanConnectLeft()
        {
            // A side counts as open when its bit is set in the mask; the four CanConnect methods
            // differ only in which bit they test.
            var prop = (ConnectionProperties & (int)ConnectionPropertiesBits.Left);
            if (prop > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool CanConnectRight()
        {
            var prop = (ConnectionProperties & (int)ConnectionPropertiesBits.Right);
            if (prop > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool CanConnectTop()
        {
            var prop = (ConnectionProperties & (int)ConnectionPropertiesBits.Top);
            if (prop > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool CanConnectBottom()
        {
            var prop = (ConnectionProperties & (int)ConnectionPropertiesBits.Bottom);
            if (prop > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
