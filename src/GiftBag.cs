/*
 * A priced gift list. Encrypt triples costPrice and each gift count in place, and CostPrice
 * divides back, so a price of 50 is held as 150.
 */
using System.Collections.Generic;

public class GiftBag {

    public int costType;
    public int costPrice;
    public List<Gift> list;

    public void Encrypt() {
        costPrice *= 3;
        if (list != null) {
            for (int i = 0; i < list.Count; ++i) {
                list[i].Encrypt();
            }
        }
    }

    public int CostPrice() {
        return costPrice / 3;
    }
}
