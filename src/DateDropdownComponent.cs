/*
 * Birth-date picker made of three scrollable popup lists whose items are strings. Awake fills the
 * months from localized terms and the years from the current year down to 1900, selects the first
 * item of each list, then builds the day list for that month and year. Month and year changes
 * rebuild the day list so the selected day stays valid. The date is read back by parsing the
 * selected strings, with the month turned into its 1-based position in the list.
 */
using UnityEngine;
using System.Collections;

public class DateDropdownComponent : MonoBehaviour
{
    [SerializeField] private UIScrollablePopupList month;
    [SerializeField] private UIScrollablePopupList day;
    [SerializeField] private UIScrollablePopupList year;

    /// <summary>
    /// Non-leap lengths indexed by month number minus one; UpdateDaysBasedOnMonth raises February
    /// to 29 in leap years.
    /// </summary>
    int[] daysInMonth = new int[] {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};

    void Awake()
    {
        PopulateMonthsByLocale();
        PopulateYearsList();
        InitSelectedValues();
        UpdateDaysBasedOnMonth();
    }

    void PopulateMonthsByLocale()
    {
        // Items hold translated names in January-to-December order, which GetMonthNumber relies on
        // to turn a position back into a month number.
        month.items.Clear();
        Debug.Log(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_JANUARY"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_JANUARY"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_FEBRUARY"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_MARCH"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_APRIL"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_MAY"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_JUNE"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_JULY"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_AUGUST"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_SEPTEMBER"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_OCTOBER"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_NOVEMBER"));
        month.items.Add(I2.Loc.LocalizationManager.GetTermTranslation("SMAccount/SMREGISTRATION_MONTH_DECEMBER"));
    }

    void InitSelectedValues()
    {
        month.value = month.items[0];
        day.value = day.items[0];
        year.value = year.items[0];
    }

    public int[] GetInputtedDate()
    {
        // Returns {year, month, day}; int.Parse throws if the selected year or day is not numeric.
        int _year = int.Parse(year.value);
        int _day = int.Parse(day.value);
        int _month = GetMonthNumber(month.value);

        int[] birthDate = new int[] {_year, _month, _day};
        return birthDate;
    }

    public string GetFormattedBirthDate()
    {
        // No zero padding: February 9, 2024 becomes "2/9/2024".
        string formatBirthDate = GetMonthNumber(month.value) + "/" + day.value + "/" + year.value;
        return formatBirthDate;
    }

    int GetMonthNumber(string monthToCheck)
    {
        for (int i = 0; i < month.items.Count; ++i)
        {
            if (month.items[i] == monthToCheck)
            {
                // Positions are 0-based, so February at index 1 returns 2.
                return i + 1;
            }
        }
        Debug.Log("Didn't find listed month: " + month.value);
        // An unmatched name falls back to January (1) instead of failing.
        return 1;
    }

    public void UpdateMonth()
    {
        UpdateDaysBasedOnMonth();
    }

    void UpdateDaysBasedOnMonth()
    {
        int monthNumber = GetMonthNumber(month.value);
        int daysToShow = daysInMonth[monthNumber - 1];
        // The leap test uses the selected year: February with 2024 shows 29 days, with 2023 shows
        // 28.
        if (monthNumber == 2 && System.DateTime.IsLeapYear(int.Parse(year.value)))
        {
            daysToShow = 29;
        }
        PopulateDaysList(daysToShow);
        // Clamps the selection: with day 31 selected and a switch to April, the day becomes "30",
        // the last item.
        if (int.Parse(day.value) > daysToShow)
        {
            day.value = day.items[day.items.Count - 1];
        }
    }

    void PopulateDaysList(int daysToShow)
    {
        day.items.Clear();
        for (int i = 0; i < daysToShow; ++i)
        {
            day.items.Add((i + 1).ToString());
        }
    }

    void PopulateYearsList()
    {
        year.items.Clear();
        int minYear = 1900, currentYear = System.DateTime.Now.Year;
        // Newest year first, so items[0], and with it the initial selection, is the current year.
        for (int i = currentYear; i >= minYear; i--)
        {
            year.items.Add(""+i);
        }
    }

    public void ResetValues()
    {
        InitSelectedValues();
        UpdateDaysBasedOnMonth();
    }

    public void CloseAllDropDowns()
    {
        month.Close();
        day.Close();
        year.Close();
    }

    /// <summary>
    /// Compares references and closes each list except the one passed in, leaving at most that one
    /// open.
    /// </summary>
    public void SelectedDropDown(UIScrollablePopupList selected)
    {
        if(month != selected)
        {
            month.Close();
        }
        if (day != selected)
        {
            day.Close();
        }
        if (year != selected)
        {
            year.Close();
        }
    }

    IEnumerator WaitAndCloseOthers()
    {
        yield return new WaitForEndOfFrame();
    }
    public delegate void SelectedYear();
    public SelectedYear onSelectedYear;
    private UIScrollablePopupList lastSelected;


    public void OnYearSelect()
    {
        // A year change can change February's length, so the days are rebuilt before
        // onSelectedYear listeners run.
        UpdateDaysBasedOnMonth();
        if(onSelectedYear != null)
        {
            onSelectedYear();
        }
    }
}
