/*
 * A charge entry held scaled. Encrypt doubles _value and triples the price, and Value and Price
 * divide back, so a price of 6.0 is held as 18.0.
 */
using Tools;

public class ItemCharge : Item {
    public int _value { get; set; }
    public double _costPrice { get; set; }

    public int costType { get; set; }

    public void Encrypt() {
        _value *= 2;
        _costPrice *= (double)3;
    }

    public int Value() {
        return _value / 2;
    }

    public double Price() {
        return _costPrice / (double)3;
    }
}
