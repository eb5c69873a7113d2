/*
 * A window manager that must be started by calling Init. Init rounds the canvas scale factor,
 * resolves orientation and safe-area insets, initializes every inspector-listed window, hides all
 * but the default window, and opens the default. Unlike UIManager, a window is pushed onto the
 * stack as soon as opening starts, and there is no open lock. Escape closes the top window only if
 * it is escapable; otherwise it invokes _onEscape. On each orientation change it recomputes the
 * insets between the screen and Screen.safeArea and passes them to the banner ads controller
 * before raising OnOrientationChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using LanvaRa.Common;

namespace LanvaRa.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class UIManagerNew : MonoBehaviour
    {
        #region Events

        public event Action<UIWindow> OnWindowOpened;
        public event Action<UIWindow> OnWindowClose;
        public event Action<Orientation, Vector2> OnOrientationChanged;

        #endregion

        #region Inspector Fields

        [SerializeField]
        private RectTransform _rectTransform;
        [SerializeField]
        private Canvas _rootCanvas;
        [SerializeField]
        private UIWindow[] _windowBase;
        [SerializeField]
        private UIWindow _defaultwindow;
        [SerializeField]
        private UnityEvent _onEscape;

        #endregion

        #region Fields

        private Dictionary<Type, UIWindow> _windows;

        private Stack<UIWindow> _activeWindows;

        /// <summary>
        /// Stays false until Init, so OnRectTransformDimensionsChange ignores layout events that
        /// arrive before the windows and the stack exist.
        /// </summary>
        private bool _isInit = false;

        /// <summary>
        /// Unknown matches neither branch in CheckDeviceOrientation, so the first check after Init
        /// always calls ChangeOrientation.
        /// </summary>
        private Orientation _currentOrientation = Orientation.Unknown;

        /// <summary>
        /// Pixel insets from Screen.safeArea: the min vector holds the left and bottom insets, and
        /// the max vector holds the right and top insets.
        /// </summary>
        private Vector2 _dzOffsetMin;
        private Vector2 _dzOffsetMax;

        #endregion

        #region Properties

        public Orientation CurrentOrientation
        {
            get { return _currentOrientation; }
        }

        public Vector2 ScreenSize
        {
            get { return _rectTransform.rect.size; }
        }

        public float ScaleFactor { get; private set; }

        /// <summary>
        /// Divides the pixel insets by ScaleFactor to get canvas units. For example, an 88 px inset
        /// at scale 2 becomes 44. ScaleFactor is 0 until Init sets it.
        /// </summary>
        public Vector2 DzOffsetMinScaled
        {
            get { return _dzOffsetMin / ScaleFactor; }
        }
        public Vector2 DzOffsetMaxScaled
        {
            get { return _dzOffsetMax / ScaleFactor; }
        }
        /// <summary>
        /// Left+right in x and bottom+top in y, in unscaled pixels.
        /// </summary>
        public Vector2 DzSize
        {
            get { return _dzOffsetMin + _dzOffsetMax; }
        }

        #endregion

        #region Methods

        #region Public methods

        public void Init()
        {
            _currentOrientation = Orientation.Unknown;

            // The rounded value is also given to the banner controller, so both use the same
            // scale.
            ScaleFactor = MathHelpers.RoundDown(_rootCanvas.scaleFactor, 2);
            ServiceManager.BannerAdsController.ScaleFactor = ScaleFactor;

            _isInit = true;

            // Orientation is resolved before the loop so that each window's Init receives a known
            // orientation and the current canvas size.
            CheckDeviceOrientation();

            _windows = new Dictionary<Type, UIWindow>();

            for (int i = 0; i < _windowBase.Length; i++)
            {
                UIWindow window = _windowBase[i];
                // Windows implementing IHUDHandledEvents are registered with the communicator
                // before their own Init.
                if (window is IHUDHandledEvents)
                {
                    ServiceManager.Communicator.Init(window as IHUDHandledEvents);
                }
                window.Init(this, _currentOrientation, _rectTransform.rect.size);
                if (window != _defaultwindow)
                {
                    window.gameObject.SetActive(false);
                }
                // Dictionary.Add throws on a duplicate key, so two windows of the same concrete
                // type in _windowBase stop Init at this point.
                _windows.Add(window.GetType(), window);
            }

            _activeWindows = new Stack<UIWindow>();

            // The stack must exist before this call. The default window becomes the bottom entry,
            // and UIReady is signalled only after it is opened.
            OpenWindow(_defaultwindow);

            ServiceManager.Communicator.UIReady();
        }

        #endregion

        #region Private methods

        #region Unity methods

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The null check covers Escape being pressed before Init has created the stack.
                if (_activeWindows != null && _activeWindows.Count > 0)
                {
                    if (_activeWindows.Peek().IsEscapable)
                    {
                        CloseActiveWindow();
                    }
                    else if (_onEscape != null)
                    {
                        _onEscape.Invoke();
                    }
                }
            }
        }

        private void OnRectTransformDimensionsChange()
        {
            if (_isInit)
            {
                CheckDeviceOrientation();
            }
        }

        #endregion

        public T GetWindow<T>() where T : UIWindow
        {
            if (_windows.ContainsKey(typeof(T)))
            {
                return _windows[typeof(T)] as T;
            }
            else
            {
                return null;
            }
        }

        #region Window operations

        public void OpenWindow(UIWindow window, bool notCloseActiveWindow = false)
        {
            if (IsWindowOpen(window))
            {
                return;
            }

            if (!notCloseActiveWindow)
            {
                // Count > 1 protects the bottom (default) window: opening an Exclusive window
                // never closes it.
                if (window.Mode == WindowMode.Exclusive && _activeWindows.Count > 1)
                {
                    CloseActiveWindow();
                }
            }

            window.gameObject.SetActive(true);

            // Pushed before Open finishes, so IsWindowOpen rejects repeat opens during the
            // animation.
            _activeWindows.Push(window);

            window.Open(() =>
            {
                if (OnWindowOpened != null)
                {
                    OnWindowOpened(window);
                }
            });
        }

        public void CloseActiveWindow()
        {
            // Peek throws InvalidOperationException on an empty stack. A top window that is not
            // escapable is left in place.
            if (_activeWindows.Peek().IsEscapable)
            {
                CloseWindow(_activeWindows.Pop());
            }
        }

        public T ToggleWindow<T>() where T : UIWindow
        {
            T window = _windows[typeof(T)] as T;

            if (window.gameObject.activeSelf)
            {
                // Removes this window while keeping the order of the rest. Reverse is needed
                // because a Stack enumerates top-first and the constructor pushes in order.
                _activeWindows = new Stack<UIWindow>(_activeWindows.Where(w => w != window).Reverse());
                CloseWindow(window);
            }
            else
            {
                OpenWindow(window);
            }

            return window;
        }

        public bool IsAnyWindowOpen()
        {
            return _activeWindows.Count > 0;
        }

        public bool IsWindowOpen(UIWindow window)
        {
            return window != null && _activeWindows.Contains(window);
        }

        private void CloseWindow(UIWindow window)
        {
            window.Close(() =>
            {
                window.gameObject.SetActive(false);

                if (OnWindowClose != null)
                {
                    OnWindowClose(window);
                }
            });
        }

        #endregion

        #region Orientation
        
        private void CheckDeviceOrientation()
        {
            // Orientation uses the canvas rect size, while UpdateDangerZones works in Screen
            // pixels.
            if (ScreenSize.x < ScreenSize.y)
            {
                if (_currentOrientation != Orientation.Portrait)
                {
                    ChangeOrientation(Orientation.Portrait);
                }
            }
            else
            {
                if (_currentOrientation != Orientation.Landscape)
                {
                    ChangeOrientation(Orientation.Landscape);
                }
            }
        }

        private void ChangeOrientation(Orientation newOrientation)
        {
            // set current orientation
            _currentOrientation = newOrientation;

            // set current adjusment for ads
            ServiceManager.BannerAdsController.CurrentOrientation = newOrientation;

            // update DZ
            UpdateDangerZones();

            ServiceManager.BannerAdsController.ScreenSize = _rectTransform.rect.size;
            ServiceManager.BannerAdsController.DzSize = DzSize;

            if (OnOrientationChanged != null)
            {
                OnOrientationChanged(_currentOrientation, _rectTransform.rect.size);
            }
        }
        
        private void UpdateDangerZones()
        {
            // Example: a 1125x2436 screen with safeArea x=0, y=102, w=1125, h=2202 gives min (0,
            // 102) and max (0, 2436-102-2202 = 132).
            var screenRect = new Rect(Vector2.zero, new Vector2(Screen.width, Screen.height));
            var safeArea = Screen.safeArea;
            var safeAreaOffsetX = safeArea.x;
            var safeAreaOffsetY = safeArea.y;
            _dzOffsetMin = new Vector2(safeAreaOffsetX, safeAreaOffsetY);
            
            var safeAreaOffsetRightX = screenRect.width - safeAreaOffsetX - safeArea.width;
            var safeAreaOffsetTopY = screenRect.height - safeAreaOffsetY - safeArea.height;
            _dzOffsetMax = new Vector2(safeAreaOffsetRightX, safeAreaOffsetTopY);
        }
        #endregion

        #endregion

        #endregion
    }
}
