/*
 * Row model for the Tab4 summary table: five strings, each empty by default, which
 * Tab4TableDelegate maps by column title to files or folders, total, converted and failed counts,
 * and status.
 */
namespace EMLConverter
{
    public class Tab4Table
    {
        public string FirstColumn { set; get; } = "";
        public string SecondColumn { set; get; } = "";
        public string ThirdColumn { set; get; } = "";
        public string FourthColumn { set; get; } = "";
        public string FifthColumn { set; get; } = "";

        public Tab4Table()
        {
        }

        public Tab4Table(string FirstColumn, string SecondColumn, string ThirdColumn, string FourthColumn, string FifthColumn)
        {
            this.FirstColumn = FirstColumn;
            this.SecondColumn = SecondColumn;
            this.ThirdColumn = ThirdColumn;
            this.FourthColumn = FourthColumn;
            this.FifthColumn = FifthColumn;
        }
    }
}
