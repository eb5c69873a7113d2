/*
 * Shows a month grid of daily-deal days with swipe and button navigation, day selection and a cup
 * progress count. Init prepares raycasting and, on the first entry since Clear, picks today. SetUp
 * rebuilds the header and grid, and CreateGrid alternates between two grids, sliding the new one
 * in and destroying the previous month's cells once the tween time has passed. The shown month,
 * the selected date and the first-entry flag are static, so they survive reopening and are shared
 * by all instances. _setupStarted blocks month changes until the previous rebuild's cleanup has
 * run.
 */
using DG.Tweening;
using I2.Loc;
using LanvaRa.Common;
using LanvaRa.Klondike;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LanvaRa.UI
{
    public class Calendar : MonoBehaviour
    {
        [SerializeField]
        private DailyCupParams _dailyLandscapeCupParams;

        [SerializeField]
        private DailyCupParams _dailyPortraitCupParams;

        [SerializeField]
        private Localize _monthText;
        [SerializeField]
        private CalendarItem _calendarItemPrefab;

        [SerializeField]
        private GridLayoutGroup _gridNew;

        [SerializeField]
        private GridLayoutGroup _gridOld;

        /// <summary>
        /// The grid currently showing the month; it swaps between _gridNew and _gridOld on every
        /// rebuild.
        /// </summary>
        private GridLayoutGroup _grid;

        [SerializeField]
        private List<Localize> _daysOfWeek;

        [SerializeField]
        private float _swipeMinOffset = 50f;

        [SerializeField]
        private float _swipeTime = 0.4f;

        /// <summary>
        /// How many months before the current one PreviousMonth may go back, unless the deal start
        /// month is later.
        /// </summary>
        [SerializeField]
        private int _prevMonthCount = 2;

        private List<CalendarItem> _items = new List<CalendarItem>();
        /// <summary>
        /// Cells of the previously shown month, kept until ClearItems destroys them after the
        /// slide.
        /// </summary>
        private List<CalendarItem> _oldItems;
        /// <summary>
        /// Always the first day of a month, because it is only ever built from day 1 or shifted by
        /// whole months.
        /// </summary>
        private static DateTime _currMonthDate;

        private static DateTime _selectedDate;

        /// <summary>
        /// Cleared only by Clear; while it is set, Init keeps the earlier selection and month.
        /// </summary>
        private static bool _isSetStartDate;
        private float _mouseDownStartX;
        private bool _isMouseDown;
        private GraphicRaycaster _raycaster;
        private PointerEventData _pointerEventData;
        /// <summary>
        /// True from SetUp until the old cells are destroyed, and it blocks overlapping month
        /// changes.
        /// </summary>
        private bool _setupStarted;

        public DateTime SelectedDate
        {
            get { return _selectedDate; }
        }

        public int CupProgress { get; private set; }

        public int MonthDaysCount { get; private set; }


        private void Update()
        {
            // A press starts a swipe only if the UI raycast hits this object itself; hits on child
            // cells alone don't count. Init must run first, because it creates the raycaster and
            // the pointer data used here.
            if (Input.GetMouseButtonDown(0))
            {
                _pointerEventData.position = Input.mousePosition;

                var raycastResults = new List<RaycastResult>();

                _raycaster.Raycast(_pointerEventData, raycastResults);
                for (int i = 0; i < raycastResults.Count; i++)
                {
                    if (raycastResults[i].gameObject == gameObject)
                    {
                        _isMouseDown = true;
                        _mouseDownStartX = Input.mousePosition.x;
                        break;
                    }
                }
            }
            if (_isMouseDown)
            {
                // Once the horizontal drag passes _swipeMinOffset the swipe fires and the flag
                // clears, so one press changes at most one month. Dragging left shows the next
                // month.
                if (Mathf.Abs(_mouseDownStartX - Input.mousePosition.x) > _swipeMinOffset)
                {
                    _isMouseDown = false;

                    if (_mouseDownStartX > Input.mousePosition.x)
                    {
                        NextMonth();
                    }
                    else
                    {
                        PreviousMonth();
                    }
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                _isMouseDown = false;
            }

        }

        public void Init(GameObject daylyDealGO)
        {
            // The passed object must carry the GraphicRaycaster that Update uses to detect
            // presses.
            _raycaster = daylyDealGO.GetComponent<GraphicRaycaster>();
            _pointerEventData = new PointerEventData(EventSystem.current);

            //если первый вход в календарь, то выбираем текущую дату
            bool isFirstLoad = false;
            if (_isSetStartDate == false)
            {
                _isSetStartDate = true;
                isFirstLoad = true;
                _selectedDate = DateTime.Now;
                _currMonthDate = new DateTime(_selectedDate.Year, _selectedDate.Month, 1);
            }

            // выделяем дэйли денл о которой сейчас идет речь
            SetSelectedDate();

            // создаем грид, без анимации
            SetUp(MoveDirection.None);

            // On later entries, if the kept selected day is already passed, the selection moves to
            // an earlier unfinished day.
            if (isFirstLoad == false)
            {
                // выделяем не пройденную игру
                SelectNotPassedLevel();
            }
        }

        /// <summary>
        /// Splits each grid into 7 columns by 6 rows, which fits any month: at most 6 leading
        /// blanks plus 31 days is 37 of the 42 cells.
        /// </summary>
        public void SetCellSize()
        {
            _gridOld.cellSize = new Vector2(((RectTransform)_gridOld.transform).rect.size.x / 7f, ((RectTransform)_gridOld.transform).rect.size.y / 6f);
            _gridNew.cellSize = new Vector2(((RectTransform)_gridNew.transform).rect.size.x / 7f, ((RectTransform)_gridNew.transform).rect.size.y / 6f);
        }

        public void NextMonth()
        {
            if (_setupStarted == false)
            {
                DateTime currentMonthDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                Debug.Log("Next month " + currentMonthDate + " " + _currMonthDate);
                // Advances only while the shown month is before the real current month, so future
                // months are never shown.
                if (_currMonthDate < currentMonthDate)
                {
                    Debug.Log(_currMonthDate);
                    _currMonthDate = _currMonthDate.AddMonths(1);
                    Debug.Log(_currMonthDate);
                    SetUp(MoveDirection.Left);
                }
            }
        }

        public void PreviousMonth()
        {
            if (_setupStarted == false)
            {
                DateTime currentMonthDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                currentMonthDate = currentMonthDate.AddMonths(-_prevMonthCount);
                DateTime startDate = new DateTime(SingletonMonoBehaviour<DailyDealManager>.Instance.StartYear,
                                                  SingletonMonoBehaviour<DailyDealManager>.Instance.StartMonth
                                ,1);

                // The lower bound is the later of the deal start month and the current month minus
                // _prevMonthCount. For example, in March with a count of 2 it is January, or
                // February if deals start in February.
                if (startDate > currentMonthDate)
                {
                    currentMonthDate = startDate;
                }

                if (_currMonthDate > currentMonthDate)
                {
                    _currMonthDate = _currMonthDate.AddMonths(-1);
                    SetUp(MoveDirection.Right);
                }
            }
        }

        /// <summary>
        /// Resets only the first-entry flag, so the next Init selects today and returns to the
        /// current month.
        /// </summary>
        public void Clear()
        {
            _isSetStartDate = false;
        }

        private void SetUp(MoveDirection moveDirection)
        {
            if (_setupStarted == true)
            {
                Debug.Log("SetUP allready started");
                return;
            }

            _setupStarted = true;
            // The old cells are copied aside before _items is emptied, so CreateGrid can fill
            // _items while the old grid stays visible during the slide.
            _oldItems = new List<CalendarItem>(_items);
            _items.Clear();
            SetMonthText();

            //количество дней в выбранном месяце
            MonthDaysCount = DateTime.DaysInMonth(_currMonthDate.Year, _currMonthDate.Month);

            // определяем какой день недели первый, чтобы составить порядок дней недели правильный
            DayOfWeek firstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

            // меняем порядок слов букв дней недели
            for (int i = 0; i < 7; i++)
            {
                // Rotates the header to start at the culture's first weekday. With Monday (1)
                // first, the labels run Monday through Saturday, and i = 6 gives (1+6)%7 = 0,
                // Sunday.
                DayOfWeek dayOfWeek = (DayOfWeek)(((int)firstDayOfWeek + i) % 7);
                _daysOfWeek[i].SetTerm(GetLocalizeDay(dayOfWeek));
            }

            // начинаем складывать количество выигранных дэйли длля циферки на кубке
            CupProgress = 0;

            // создаем грид дней, с анимацией свайпа или без
            CreateGrid(moveDirection, _currMonthDate);

            // устанавливаем циферку на кубке
            _dailyLandscapeCupParams.SetCupProgress(CupProgress, MonthDaysCount);
            _dailyPortraitCupParams.SetCupProgress(CupProgress, MonthDaysCount);
        }

        private void CreateGrid(MoveDirection moveDirection, DateTime monthDate)
        {
            // меняем грид на новый + меняем столбцы
            _grid = _grid == _gridNew ? _gridOld : _gridNew;
            GridLayoutGroup oldGrid = _grid == _gridNew ? _gridOld : _gridNew;

            switch (moveDirection)
            {
                // свайп вправо
                case MoveDirection.Left:
                    // For the next month, the new grid starts one calendar width to the right and
                    // slides to 0 while the old one slides off to the left. SetUpdate(true) lets
                    // these tweens run regardless of Time.timeScale.
                    _grid.transform.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(transform.GetComponent<RectTransform>().rect.width,
                                    _grid.transform.GetComponent<RectTransform>().anchoredPosition.y);
                    _grid.transform.GetComponent<RectTransform>().DOLocalMoveX(0, _swipeTime)
                        .SetUpdate(true);

                    oldGrid.transform.GetComponent<RectTransform>().DOLocalMoveX(-transform.GetComponent<RectTransform>().rect.width, _swipeTime)
                        .SetUpdate(true);

                    break;

                // свайп влево
                case MoveDirection.Right:
                    // The previous month mirrors this, with the new grid entering from the left.
                    _grid.transform.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(-transform.GetComponent<RectTransform>().rect.width,
                                    _grid.transform.GetComponent<RectTransform>().anchoredPosition.y);
                    _grid.transform.GetComponent<RectTransform>().DOLocalMoveX(0, _swipeTime)
                        .SetUpdate(true);

                    oldGrid.transform.GetComponent<RectTransform>().DOLocalMoveX(transform.GetComponent<RectTransform>().rect.width, _swipeTime)
                        .SetUpdate(true);

                    break;

                default:
                    // Without animation, the new grid is placed at once and the old one is parked
                    // one width off to the left.
                    _grid.transform.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(0, _grid.transform.GetComponent<RectTransform>().anchoredPosition.y);
                    oldGrid.transform.GetComponent<RectTransform>().anchoredPosition =
                        new Vector3(-transform.GetComponent<RectTransform>().rect.width, oldGrid.transform.GetComponent<RectTransform>().anchoredPosition.y);
                    break;
            }

            if (moveDirection != MoveDirection.None)
            {
                // Old cells are destroyed and the lock is released only after the swipe time, so
                // swipes during the slide are ignored.
                Sequence sequence = DOTween.Sequence();
                sequence.AppendInterval(_swipeTime).SetUpdate(true);
                sequence.AppendCallback(() => { ClearItems(); _setupStarted = false; Debug.Log("SetUP finished: " + moveDirection); });
            }
            else
            {
                ClearItems();
                _setupStarted = false;
            }

            // создаем дни до первой, чтобы начать с нужного дня в первой строке
            for (DateTime date = GetFirstDayOfWeek(monthDate); date.Day != 1; date = date.AddDays(1))
            {
                // Leading blank cells get day -1, which SelectNotPassedLevel skips through its Day
                // > 0 check. For example, a month starting on Wednesday with Monday first gets two
                // blanks, and there are none when day 1 falls on the first weekday.
                CalendarItem item = Instantiate(_calendarItemPrefab.gameObject, _grid.transform).GetComponent<CalendarItem>();
                item.transform.localScale = Vector3.one;
                item.SetUp(-1, false, false, OnClick);

                _items.Add(item);
            }

            // создаем дни в месяце и выделяем текущую дату серым цветом(до ее настоящего наступления)
            for (DateTime date = new DateTime(monthDate.Year, monthDate.Month, 1); date.Month == monthDate.Month; date = date.AddDays(1))
            {
                CalendarItem item = Instantiate(_calendarItemPrefab.gameObject, _grid.transform).GetComponent<CalendarItem>();
                item.transform.localScale = Vector3.one;
                bool isPassed = SingletonMonoBehaviour<DailyDealManager>.Instance.IsDailyDealPuzzlePassed(date);
                // Passed days count toward CupProgress even when CheckIsDisabled marks them
                // disabled.
                item.SetUp(date.Day, isPassed, CheckIsDisabled(date), OnClick);

                if (CheckIsSelected(date.Day))
                {
                    item.Select();
                }

                _items.Add(item);

                if (isPassed)
                {
                    CupProgress++;
                }
            }
        }

        private void OnClick(CalendarItem item)
        {
            // The date is built from the shown month and the cell's day, then pushed to both cup
            // views, leaving only this cell selected.
            _selectedDate = new DateTime(_currMonthDate.Year, _currMonthDate.Month, item.Day);
            SetSelectedDate();
            foreach (CalendarItem i in _items)
            {
                if (i != item)
                {
                    i.Deselect();
                }
                else
                {
                    i.Select();
                }
            }
        }

        private void ClearItems()
        {
            // Destroys only the previous month's cells; the current _items are left untouched.
            if(_oldItems != null && _oldItems.Count > 0)
            {
                for (int i = 0; i < _oldItems.Count; i++)
                {
                    Destroy(_oldItems[i].gameObject);
                }
                _oldItems.Clear();
            }
        }

        private static DateTime GetFirstDayOfWeek(DateTime dayInWeek)
        {
            return GetFirstDayOfWeek(dayInWeek, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Steps back one day at a time, at most six days, until it reaches the culture's first
        /// weekday.
        /// </summary>
        private static DateTime GetFirstDayOfWeek(DateTime dayInWeek, CultureInfo cultureInfo)
        {
            DayOfWeek firstDay = cultureInfo.DateTimeFormat.FirstDayOfWeek;
            DateTime firstDayInWeek = dayInWeek.Date;
            while (firstDayInWeek.DayOfWeek != firstDay)
            {
                firstDayInWeek = firstDayInWeek.AddDays(-1);
            }
            return firstDayInWeek;
        }

        /// <summary>
        /// Maps a weekday to its localization term. Every DayOfWeek value has a case, so the empty
        /// default is never returned.
        /// </summary>
        private string GetLocalizeDay(DayOfWeek dayOfWeek)
        {
            string result = string.Empty;
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday:
                    result = "DAILY_DEALS_MONDAY";
                    break;

                case DayOfWeek.Thursday:
                    result = "DAILY_DEALS_THURSDAY";
                    break;

                case DayOfWeek.Wednesday:
                    result = "DAILY_DEALS_WEDNESDAY";
                    break;

                case DayOfWeek.Tuesday:
                    result = "DAILY_DEALS_TUESDAY";
                    break;

                case DayOfWeek.Friday:
                    result = "DAILY_DEALS_FRIDAY";
                    break;

                case DayOfWeek.Saturday:
                    result = "DAILY_DEALS_SATURDAY";
                    break;

                case DayOfWeek.Sunday:
                    result = "DAILY_DEALS_SUNDAY";
                    break;
            }

            return result;
        }

        private void SetSelectedDate()
        {
            _dailyLandscapeCupParams.SetSelectedDate(_selectedDate);
            _dailyPortraitCupParams.SetSelectedDate(_selectedDate);
        }

        private void SetMonthText()
        {
            _monthText.SetTerm(DailyDealManager.GetLocalizeMonth(_currMonthDate.Month, false));
        }

        private bool CheckIsDisabled(DateTime date)
        {
            bool isDisabled = false;
            DateTime currentDate = DateTime.Now;
            // A date is disabled when the shown month is in a later year, when the manager has no
            // puzzle for it, or when it lies after today in the current month or after the current
            // month. For example, if today is the 10th, days from the 11th onward are disabled. In
            // earlier years only puzzle availability matters.
            if (_currMonthDate.Year > currentDate.Year || SingletonMonoBehaviour<DailyDealManager>.Instance.IsContainDailyDealPuzzle(date) == false)
            {
                isDisabled = true;
            }
            else if ((_currMonthDate.Year == currentDate.Year))
            {
                if (_currMonthDate.Month > currentDate.Month)
                {
                    isDisabled = true;
                }
                else if((_currMonthDate.Month == currentDate.Month))
                {
                    if(date.Day > currentDate.Day)
                    {
                        isDisabled = true;
                    }
                }
            }

            return isDisabled;
        }

        private bool CheckIsSelected(int day)
        {
            bool isSelected = false;
            // Matches only when the selected date falls in the shown month, so a selection in
            // another month highlights nothing here.
            if(_selectedDate.Day == day && _selectedDate.Year == _currMonthDate.Year && _selectedDate.Month == _currMonthDate.Month)
            {
                isSelected = true;
            }

            return isSelected;
        }

        // в первую очередь проверяем более новые, только потом более старые
        private void SelectNotPassedLevel()
        {
            // Nothing changes unless the currently selected cell is passed. In that case the
            // nearest earlier real, unfinished day is selected and sent through OnClick.
            bool isSelectedWasFound = false;
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                if(isSelectedWasFound == false)
                {
                    isSelectedWasFound = _items[i].IsSelected && _items[i].IsPassed;
                }
                else
                {
                    if(_items[i].Day > 0 && _items[i].IsPassed == false)
                    {
                        _items[i].Select();
                        OnClick(_items[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Names the grid motion: Left slides in the next month, Right the previous one, and None
        /// rebuilds in place.
        /// </summary>
        private enum MoveDirection
        {
            None = 0,
            Right = 1,
            Left = 2,
        }
    }
}
