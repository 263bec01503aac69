/*
 * Declares one stored cell mapping of a custom spreadsheet: which spreadsheet, data process and
 * address it uses, the target column and rows, and flags and text for how days and the previous
 * period are written.
 */
namespace BIG.Database.Classes
{
    public interface IBIGCustomXLSXCellDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        #endregion

        #region ***     Database methods     ***

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool SaveChanges(string CurrentUsernameEdit);

        bool Delete(string CurrentUsernameEdit);
        #endregion
        int IDCustomXLSX { get; set; }
        int IDDataProcess { get; set; }
        int IDAddress { get; set; }
        string Column { get; set; }
        /// <summary>
        /// Row numbers are uint, so they cannot be negative, while the column is a string.
        /// </summary>
        uint FirstDayRow { get; set; }
        uint PreviousPeriodRow { get; set; }
        bool CompileOnlyLastMonthDay { get; set; }
        bool CompilePreviousPeriodRowFrom1 { get; set; }
        string FillMissingDaysTo31CellText { get; set; }
        string FillMissingDaysValueCellText { get; set; }
        bool CompileAlwaysPreviousPeriodRow { get; set; }
        bool IgnoreHourForRow { get; set; }

    }
}
