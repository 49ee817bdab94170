namespace MyMicroBalance.Datamodel.Helper
{
    /// <summary>
    /// An item of a selection list: the text shown and the value (an id) behind it.
    /// </summary>
    public class ComboBoxTextValuePair
    {
        public string Text { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
