/*
 * A shop item read from JSON whose prices are held scaled. Encrypt triples the base price and
 * every price-list entry and doubles every _costDesList entry, and the accessors divide back.
 * Encrypt must run once before any accessor, and it needs both lists to be present.
 */
using System.Collections.Generic;
using Tools;

public class ItemNormal : Item {
    public string name { get; set; }
    public int opened { get; set; }
  
    public int costType { get; set; }
    public int _costPrice { get; set; }

    public ItemEffectType effectType { get; set; }
    public List<int> costTypeList { get; set; }

    public List<int> _costPriceList { get; set; }
    public List<int> _costDesList { get; set; }
    public string des;

    public void Encrypt() {
        _costPrice *= 3;
        for (int i = 0; i < _costPriceList.Count; ++i) {
            _costPriceList[i] *= 3;
        }
        for (int i = 0; i < _costDesList.Count; ++i) {
            _costDesList[i] *= 2;
        }
    }

    public int CostPrice() {
        return _costPrice / 3;
    }

    public int CostPriceList(int index) {
        return _costPriceList[index] / 3;
    }

    public int CostDesList(int index) {
        // Level is the last index of the price list, so three prices give Level 2 and any index of
        // 3 or more returns 0.
        if (index > Level()) {
            return 0;
        }
        return _costDesList[index] / 2;
    }

    public int Level() {
        return _costPriceList.Count - 1;
    }
}
