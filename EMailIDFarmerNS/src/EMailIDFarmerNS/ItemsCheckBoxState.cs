/*
 * Names four check-box states for items: disabled, intermediate, checked and unchecked.
 */
namespace EMailIDFarmerNS {
    public enum ItemsCheckBoxState { Disabled, Intermediate, Checked, Unchecked };

}
