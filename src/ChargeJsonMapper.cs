/*
 * Shape of the charge_list JSON for LitJson: one list of ItemCharge entries.
 */
using System.Collections.Generic;

public class ChargeJsonMapper {

    public List<ItemCharge> list;
}
