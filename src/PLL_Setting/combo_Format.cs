/*
 * Holds an id and display name pair, set by the constructor and changeable afterwards.
 */
namespace PLL_Setting
{
	/// <summary>
	/// SelectedItemsを使って複数選択を行うため、SelectedIndexではなくSelectedItemsに置き換えたクラス。
	/// </summary>
	public class combo_Format
	{
		public combo_Format(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public int Id { get; set; }
		public string Name { get; set; }
	}
}
