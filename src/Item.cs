/// <summary>
/// Base for catalogue entries: an id and the ItemType that decides which ItemManager list holds it.
/// </summary>
public class Item {
    public int id { get; set; }
    public ItemType type { get; set; }
}
