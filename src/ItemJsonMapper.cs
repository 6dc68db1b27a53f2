/*
 * Shape of Json/item_list for LitJson: one list of ItemNormal entries.
 */
using System.Collections.Generic;

public class ItemJsonMapper {

    public List<ItemNormal> list;
}
