/*
 * Keeps a stack of open UIWindow instances and opens or closes them through each window's animated
 * Open/Close callbacks. It also classifies the canvas orientation from its RectTransform's aspect.
 * Opening clears _canOpen until the window's done callback runs, so any open requested during that
 * animation is dropped. Only after the callback is the window pushed and OnWindowOpen raised.
 * Escape pops the top window while more than one is stacked; otherwise it shows a quit AlertWindow
 * whose OK ends the process. Orientation changes go to the banner and interstitial ad controllers
 * and then to OnOrientationChanged subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanvaRa.Common;

namespace LanvaRa.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class UIManager : MonoBehaviour
    {
        #region Events

        public event Action<UIWindow> OnWindowOpen;
        public event Action<UIWindow> OnWindowClose;
        public event Action<Orientation, Vector2> OnOrientationChanged;

        #endregion

        /// <summary>
        /// Lookup from a window's concrete type to its instance. It is read by GetWindow and
        /// ToggleWindow.
        /// </summary>
        private Dictionary<Type, UIWindow> _windows;

        /// <summary>
        /// The top is the most recently opened window. A window is pushed only when its Open
        /// animation reports done.
        /// </summary>
        private Stack<UIWindow> _activeWindows;

        private RectTransform _rectTransform;

        private Orientation _currentOrientation;

        /// <summary>
        /// Set in Start, so dimension-change callbacks that arrive before Start do not run
        /// orientation checks.
        /// </summary>
        private bool _isInit;

        /// <summary>
        /// False while an open animation is running. Both OpenWindow's guard and the done callback
        /// depend on it.
        /// </summary>
        private bool _canOpen = true;

        #region Inspector fields

        [SerializeField]
        private Canvas _rootCanvas;
        [SerializeField]
        private List<UIWindow> _windowsBase;


        #endregion

        void Start()
        {
            _isInit = true;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Passing true means that when only the bottom window is left, Escape asks to quit
                // instead of doing nothing.
                CloseActiveWindow(true);
            }
        }

        #region Window manager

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

        public void OpenWindow(UIWindow window, bool notCloseActiveWindow = false)
        {
            // IsOpened is checked as well as the stack, because a window in the middle of opening
            // has not been pushed yet.
            if (!_canOpen || IsWindowOpen(window) || window.IsOpened)
            {
                return;
            }

            if (!notCloseActiveWindow)
            {
                // Only an Exclusive window closes another window, and only the one on top.
                if (window.Mode == WindowMode.Exclusive && _activeWindows.Count > 0)
                {
                    CloseActiveWindow();
                }
            }

            window.gameObject.SetActive(true);

            _canOpen = false;
            window.Open(() =>
            {
                _canOpen = true;
                _activeWindows.Push(window);
                if (OnWindowOpen != null)
                {
                    OnWindowOpen(window);
                }
            });
        }

        public void CloseActiveWindow(bool canShowAlert = false)
        {
            // Count > 1 keeps the bottom window: this method never pops the last entry.
            if (_activeWindows.Count > 1)
            {
                CloseWindow(_activeWindows.Pop());
            }
            else if (canShowAlert)
            {
                var alertWindow = GetWindow<AlertWindow>();
                alertWindow.Prepare("QUIT_TITLE", "QUIT_BODY", string.Empty, "YES_BUTTON", "NO_BUTTON");
                alertWindow.IsHandleFadeClick = true;
                alertWindow.OnOkButtonClicked = HandleAlertOkClicked;
                OpenWindow(alertWindow);
            }
        }

        void HandleAlertOkClicked()
        {
            // Kills the current process immediately, so no application quit handlers run.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        public T ToggleWindow<T>() where T : UIWindow
        {
            T window = _windows[typeof(T)] as T;

            GenericToggleWindow(window);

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

        private void GenericToggleWindow(UIWindow window)
        {
            if (window.gameObject.activeSelf)
            {
                // Rebuilds the stack without this window. Enumerating a Stack yields top-first and
                // the constructor pushes in order, so Reverse keeps the original order. For
                // example, A,B,C with C on top enumerates as C,B,A; removing B gives C,A;
                // reversing gives A,C; pushing that leaves C on top again.
                _activeWindows = new Stack<UIWindow>(_activeWindows.Where(w => w != window).Reverse());
                CloseWindow(window);
            }
            else
            {
                OpenWindow(window);
            }
        }

        #endregion

        #region Orientation

        private void OnRectTransformDimensionsChange()
        {
            if (_isInit)
            {
                CheckDeviceOrientation();
            }
        }

        private void CheckDeviceOrientation()
        {
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }

            // Set the screen size for ads
            ServiceManager.BannerAdsController.ScreenSize = _rectTransform.rect.size;

            // A rect narrower than it is tall counts as portrait, and a square one counts as
            // landscape. ChangeOrientation runs only when the category differs from the stored
            // one.
            if (_rectTransform.rect.size.x < _rectTransform.rect.size.y)
            {
                if (_currentOrientation != Orientation.Portrait)
                {
                    Debug.Log("Orientation changed to PORTRAIT");
                    ChangeOrientation(Orientation.Portrait, _rectTransform.rect.size);
                }
            }
            else
            {
                if (_currentOrientation != Orientation.Landscape)
                {
                    Debug.Log("Orientation changed to LANDSCAPE");
                    ChangeOrientation(Orientation.Landscape, _rectTransform.rect.size);
                }
            }
        }

        private void ChangeOrientation(Orientation newOrientation, Vector2 screenSize)
        {
            // set current orientation
            _currentOrientation = newOrientation;

            // set current adjusment for ads
            ServiceManager.BannerAdsController.CurrentOrientation = _currentOrientation;
            ServiceManager.InterstitialAdsController.CurrentOrientation = _currentOrientation;

            if (OnOrientationChanged != null)
            {
                OnOrientationChanged(_currentOrientation, screenSize);
            }
        }
        #endregion
    }
}
