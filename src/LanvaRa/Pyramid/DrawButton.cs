/*
 * A sprite-and-text button that implements ITouchInput and uses DOTween for its press, fade, move
 * and highlight effects. Touch down shrinks it, drag callbacks mark the gesture as a drag once the
 * pointer strays far enough, and touch up restores the scale and raises OnClick only for a press
 * that was not a drag. The two sequence fields let a new move or highlight take over from one
 * still playing.
 */
using System;
using LanvaRa.Common;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanvaRa.Pyramid
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class DrawButton : MonoBehaviour, ITouchInput
    {
        [Header("General")]
        [SerializeField] private SpriteRenderer _background;
        [SerializeField] private TextMeshPro _label;

        [SerializeField] private bool _isInteractable = false;
        /// <summary>
        /// This is compared with the offset's sqrMagnitude, so it is a squared distance: 0.04 means
        /// a drag beyond 0.2 units.
        /// </summary>
        [SerializeField] private float _sqrClickDistance;

        [Header("Animations")]
        [SerializeField] private Vector3 _pressedScale;
        [SerializeField] private float _pressedDuration;
        
        [SerializeField] private Vector3 _punchScale;
        [SerializeField] private float _punchDuration;
        
        [SerializeField] private float _disabledAlpha;
        [SerializeField] private float _alphaDuration;

        [SerializeField] private SpriteRenderer _highlight;
    
        #region Props
        public bool IsInteractable 
        { 
            get => _isInteractable; 
            // Setting the flag also tweens the label and background alpha over _alphaDuration:
            // full alpha when interactable, _disabledAlpha otherwise.
            set
            {
                _isInteractable = value;

                float fade = value ? 1 : _disabledAlpha;

                _label.DOFade(fade, _alphaDuration);
                _background.DOFade(fade, _alphaDuration);
            }
        }

        public bool IsDragable { get; set; }

        public string Text 
        { 
            get => _label.text; 
            set => _label.text = value;
        }
        #endregion

        #region Fields
        public event Action OnClick;
    
        private Sequence _moveSequence;
        private Sequence _punchSequence;

        private bool _wasDrag;
        #endregion

        #region Methods
        public void Move(Vector3 target)
        {
            // A running move is first completed to its end position, so a new move never starts
            // from a half-way point. The move reuses _alphaDuration as its time.
            if (_moveSequence != null && _moveSequence.IsPlaying()) 
                _moveSequence.Complete(true);

            _moveSequence = DOTween.Sequence();
            _moveSequence.Append(transform.DOMove(target, _alphaDuration, false));
        }

        public void Punch()
        {
            // The old sequence is killed without completing it, so the highlight keeps its current
            // alpha and the new sequence fades from there. The kill also keeps the old final
            // callback from running.
            if (_punchSequence != null && _punchSequence.IsPlaying()) 
                _punchSequence.Kill(false);

            _punchSequence = DOTween.Sequence();
            _punchSequence.AppendCallback(() =>
            {
                _highlight.gameObject.SetActive(true);
                _highlight.DOFade(1, Constants.Animations.HintFadeDuration);
            });
            // Order: show the highlight and fade it in, hold for HighlightDuration, fade it out,
            // then hide it and clear the field.
            _punchSequence.AppendInterval(Constants.Animations.HighlightDuration);
            _punchSequence.Append(_highlight.DOFade(0, Constants.Animations.HintFadeDuration));
            _punchSequence.AppendCallback(() =>
            {
                _highlight.gameObject.SetActive(false);
                _punchSequence = null;
            });
        }
        
        public void ComleteHint()
        {
            if (_punchSequence != null && _punchSequence.IsPlaying()) 
                _punchSequence.Kill(false);

            _punchSequence = DOTween.Sequence();
            _punchSequence.Append(_highlight.DOFade(0, Constants.Animations.HintFadeDuration));
            _punchSequence.AppendCallback(() =>
            {
                _highlight.gameObject.SetActive(false);
                _punchSequence = null;
            });
        }

        /// <summary>
        /// Uses the same target alpha as the IsInteractable setter, but with a fixed 0.25 s
        /// duration.
        /// </summary>
        public void FadeIn()
        {
            float fade = _isInteractable ? 1 : _disabledAlpha;
            _label.DOFade(fade, .25f);
            _background.DOFade(fade, .25f);
        }

        public void OnTouchDown(Vector3 pos)
        {
            if (_isInteractable)
            {
                
                transform.DOScale(_pressedScale, _pressedDuration);
                _wasDrag = false;
            }
            
        }

        public void OnTouchDrag(Vector3 pos, Vector3 offset, Action onDragOverBoard)
        {
            if (offset.sqrMagnitude > _sqrClickDistance) 
                _wasDrag = true;
        }

        public void OnTouchUp(Vector3 pos)
        {
            if (_isInteractable)
            {
                transform.DOScale(Constants.Vector3Consts.One, _pressedDuration);
                // A drag cancels the click. The else branch also runs when no listener is
                // attached, and either way it resets the drag flag.
                if (OnClick != null && !_wasDrag) 
                    OnClick();
                else 
                    _wasDrag = false;
            }
            
        }
        #endregion


    }
}
