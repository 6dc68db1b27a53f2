/*
 * Holds one promotion parsed from JSON: start and end times as numeric strings, which ItemManager
 * reads as milliseconds, the listFirst and listCharge gift lists, a free bag, a list of bags and a
 * single bag. Encrypt scales every value inside in place and skips any part the JSON left out. It
 * must therefore run exactly once per parse.
 */
using System.Collections.Generic;

public class ActivityMapper {

    public string start;
    public string end;

    public List<Gift> listFirst;
    public List<Gift> listCharge;

    public FreeGiftBag freeGiftBag;
    public List<GiftBag> listGiftBag;

    public GiftBag giftBag;

    public void Encrypt() {
        if (listFirst != null) {
            for (int i = 0; i < listFirst.Count; ++i) {
                listFirst[i].Encrypt();
            }
        }
        if (listCharge != null) {
            for (int i = 0; i < listCharge.Count; ++i) {
                listCharge[i].Encrypt();
            }
        }
        if (freeGiftBag != null) {
            freeGiftBag.Encrypt();
        }
        if (listGiftBag != null) {
            for (int i = 0; i < listGiftBag.Count; ++i) {
                listGiftBag[i].Encrypt();
            }
        }
        if (giftBag != null) {
            giftBag.Encrypt();
        }
    }
}
