/*
 * Fills the daily-cup header. SetSelectedDate orders the day and short localized month by the
 * current culture's month-day pattern, and shows the year. SetCupProgress writes the count and
 * drives two fill images and a slider from the same ratio.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LanvaRa.Klondike;

namespace LanvaRa.UI
{
    public class DailyCupParams : MonoBehaviour
    {
        [SerializeField] private Slider _slider;
        [SerializeField] private TextMeshProUGUI _monthDayText;
        [SerializeField] private I2.Loc.Localize _monthDayLocalize;
        [SerializeField] private TextMeshProUGUI _yearText;
        [SerializeField] private TextMeshProUGUI _cupProgressText;
        [SerializeField] private Image _cupProgressFillLeft;
        [SerializeField] private Image _cupProgressFillRight;

        public void SetSelectedDate(DateTime date)
        {
            string monthDayPattern = CultureInfo.CurrentCulture.DateTimeFormat.MonthDayPattern;
            string day = date.Day.ToString();

            if (date.Day < 10)
            {
                // The day is zero-padded only if the culture's pattern uses a two-digit day; with
                // "dd MMMM", day 7 becomes "07".
                if (monthDayPattern.Contains("dd") || monthDayPattern.Contains("DD"))
                {
                    day = "0" + day;
                }
            }

            // Only the pattern's first character is checked: a leading M puts the month first, and
            // anything else puts the day first.
            if (monthDayPattern[0].ToString().ToUpper() == "M")
            {
                _monthDayLocalize.SetTerm(DailyDealManager.GetLocalizeMonth(date.Month, true));
                // Forcing localization writes the translated short month into the text now, so the
                // concatenation below builds on it.
                _monthDayLocalize.OnLocalize(true);
                _monthDayText.text = _monthDayText.text + " " + day;
            }
            else
            {
                _monthDayLocalize.SetTerm(DailyDealManager.GetLocalizeMonth(date.Month, true));
                _monthDayLocalize.OnLocalize(true);
                _monthDayText.text = day + " " + _monthDayText.text;
            }

            _yearText.text = date.Year.ToString();
        }

        public void SetCupProgress(int cupProgress, int monthDaysCount)
        {
            // For 12 of 31 days this shows "12/31", sets both fills to about 0.387, and sets the
            // slider to 12 with a maximum of 31.
            _cupProgressText.text = cupProgress + "/" + monthDaysCount;

            _cupProgressFillLeft.fillAmount = cupProgress / (float)monthDaysCount;
            _cupProgressFillRight.fillAmount = cupProgress / (float)monthDaysCount;

            _slider.maxValue = monthDaysCount;
            _slider.value = cupProgress;
        }
    }
}
