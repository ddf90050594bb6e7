namespace App
{
	/// <summary>
	/// A list box entry: the text shown and the ID that the code stores.
	/// </summary>
	public class ListItem
	{
		private string m_text;
		private string m_id;

		public ListItem(string text, string id)
		{
			m_text = text;
			m_id = id;
		}

		public string Text
		{
			get { return m_text; }
		}

		public string ID
		{
			get { return m_id; }
		}

		public override string ToString()
		{
			return m_text;
		}
	}

	/// <summary>
	/// A combo box entry: the text shown and the ID that the code stores.
	/// </summary>
	public class ComboItem : ListItem
	{
		public ComboItem(string text, string id) : base(text, id)
		{
		}
	}
}
