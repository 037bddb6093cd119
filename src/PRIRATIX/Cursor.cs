/*
 * Describes one cursor appearance (a static texture, optional looping animation frames, a
 * hardware-cursor texture and a gamepad icon) as an asset whose serialized fields hold the
 * settings. Draw takes a screen position, shifts it by an offset given as a fraction of screen
 * width and paints through the static helpers GUIRect and GUIBox. GUIBox converts a position whose
 * y is measured from the bottom into a GUI rectangle, so both textures are sized relative to the
 * screen width. The animation state lives in two unserialized fields and advances only while Draw
 * keeps being called.
 */
using UnityEngine;

namespace PRIRATIX
{
    [System.Serializable]
    public class Cursor : ScriptableObject
    {
        #region Name
        [SerializeField]
        protected string _name = "NewCursor";

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                }
            }
        }
        #endregion

        [SerializeField]
        protected Texture2D _texture;

        public Texture2D Texture
        {
            get
            {
                return _texture;
            }
            set
            {
                if(_texture != value)
                {
                    _texture = value;
                }
            }
        }

        [SerializeField]
        protected Vector2 _size;

        public Vector2 Size
        {
            get { return _size; }
            set
            {
                _size = value;
            }
        }

        [SerializeField]
        protected Vector2 _offset;

        public Vector2 Offset
        {
            get { return _offset; }
            set
            {
                _offset = value;
            }
        }

        [SerializeField]
        protected bool _animated;

        public bool Animated
        {
            get { return _animated; }
            set
            {
                _animated = value;
            }
        }

        /// <summary>
        /// Paints the static texture and, when Animated is set, the current animation frame on top
        /// of it, both in the same square box. Both offset components are scaled by Screen.width:
        /// with a 1920-wide screen and offset (0.01, 0.02), pos moves by (19.2, 38.4) pixels.
        /// </summary>
        public void Draw(Vector2 pos)
        {
            if (_texture != null)
            {
                pos.x = pos.x + _offset.x * Screen.width;
                pos.y = pos.y + _offset.y * Screen.width;
                GUI.DrawTexture(GUIBox(pos, _size.x), _texture, ScaleMode.ScaleToFit);
            }

            // The frame box uses pos after the offset only if a static texture is set; otherwise
            // pos is used as passed. The countdown drops by Time.deltaTime per call and, on
            // reaching zero, moves to the next frame, wrapping to 0 after the last, and restarts
            // from _animSpeed.
            if (_animated)
            {
                GUI.DrawTexture(GUIBox(pos, _size.x), _animTextures[_currAnimTexture], ScaleMode.ScaleToFit);
                _timerDown -= Time.deltaTime;
                if (_timerDown <= 0)
                {
                    _currAnimTexture++;
                    if (_currAnimTexture >= _animTextures.Length)
                    {
                        _currAnimTexture = 0;
                    }
                    _timerDown = _animSpeed;
                }
            }
        }
        
        [SerializeField]
        protected Texture2D[] _animTextures;

        [SerializeField]
        protected float _animSpeed = 0.1f;

        /// <summary>
        /// Private and not marked SerializeField, so Unity does not store the countdown or frame
        /// index with the asset.
        /// </summary>
        private float _timerDown = 0.1f;

        private int _currAnimTexture = 0;

        [SerializeField]
        protected Texture2D _hardwareCursorTexture;

        public Texture2D HardwareCursorTexture
        {
            get { return _hardwareCursorTexture; }
            set { _hardwareCursorTexture = value; }
        }

        public float AnimSpeed
        {
            get { return _animSpeed; }
            set
            {
                _animSpeed = value;
            }
        }

        [SerializeField]
        protected GamepadZoneIcon _gamepadIcon;

        public GamepadZoneIcon GamepadIcon
        {
            get { return _gamepadIcon; }
            set
            {
                if (_gamepadIcon != value)
                {
                    _gamepadIcon = value;
                }
            }
        }

        /// <summary>
        /// Takes centre and size as fractions of the screen and returns a pixel Rect around that
        /// centre; width and height are both multiplied by Screen.width so the box keeps its
        /// proportions. On 1920x1080 with centre (0.5, 0.5) and size 0.05 x 0.05 the result is
        /// 96x96 at x 912, y 492.
        /// </summary>
        public static Rect GUIRect(float centre_x, float centre_y, float width, float height)
        {
            Rect rect = new Rect(Screen.width * centre_x - Screen.width * width / 2f, Screen.height * centre_y - Screen.width * height / 2f, Screen.width * width, Screen.width * height);
            return rect;
        }

        /// <summary>
        /// Flips y with Screen.height - y so bottom-up screen coordinates become GUI's top-down
        /// ones. On 1920x1080, pos (960, 540) becomes centre (0.5, 0.5) and gives a square of size
        /// * Screen.width pixels.
        /// </summary>
        public static Rect GUIBox(Vector2 posVector, float size)
        {
            Rect rect = GUIRect(posVector.x / Screen.width, (Screen.height - posVector.y) / Screen.height, size, size);
            return rect;
        }
    }
}
