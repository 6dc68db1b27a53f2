/*
 * Wraps a gift list; Encrypt scales each gift's count in place and skips a null list.
 */
using System.Collections.Generic;

public class FreeGiftBag {

    public List<Gift> list;

    public void Encrypt() {
        if (list != null) {
            for (int i = 0; i < list.Count; ++i) {
                list[i].Encrypt();
            }
        }
    }
}
