namespace ObroVik.MSO
{
    /// <summary>An item of a collection editor's tree: the object a node stands for.</summary>
    internal class ListItem
    {
        public ListItem(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public override string ToString()
        {
            return System.Convert.ToString(Value);
        }
    }
}
