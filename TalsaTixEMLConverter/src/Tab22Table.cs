/*
 * Row model holding one Title string, empty by default, which Tab22TableDelegate shows in the
 * Files1 column.
 */
namespace EMLConverter
{
    public class Tab22Table
    {
        public string Title { set; get; } = "";

       
        public Tab22Table()
        {

        }

        public Tab22Table(string title)
        {
            this.Title = title;
            
         }

    }
}
