/*
 * A reward of count units of the item with this id, with count held at three times its real value.
 * Deserialize scales the count after reading it, gifts loaded from JSON are scaled by their
 * owner's Encrypt, and Count divides back. Serialize writes the real count.
 */
using Tools;

public class Gift : Protocols.Protocol {

    public int id { get; set; }
    public int count { get; set; }

    public override Protocols.Util.BinaryOutputStream Serialize(Protocols.Util.BinaryOutputStream output) {
        output.WriteInt(id);
        output.WriteInt(Count());
        return output;
    }

    public override Protocols.Util.BinaryInputStream Deserialize(Protocols.Util.BinaryInputStream input) {
        id = input.ReadInt();
        count = input.ReadInt();
        Encrypt();
        return input;
    }

    /////////////////////////////////////////////////////////
    /// NOT IN PROTOCOL
    /////////////////////////////////////////////////////////

    public void Encrypt() {
        count *= 3;
    }

    public int Count() {
        return count / 3;
    }
}
