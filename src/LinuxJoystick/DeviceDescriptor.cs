using System;
using Rewired;
using Rewired.Utils;
using Rewired.Data;
using Rewired.Interfaces;

class DeviceDescriptor
{
    public string DisplayName;
    public readonly DeviceLabels Labels;
    public readonly ControllerFlags Options;
    public string Alias;
    public string Suffix;
    public string Category;
    public string Tag;
    public string Identifier;
    public string Description;
    public string HardwareName;
    public bool IsHidden;
    public bool IsEnabled;
    public string ProductName;
    public string ManufacturerName;
    public string SerialNumber;
    public int VendorId;
    public int ProductId;
    public string InstanceName;
    public string HardwareIdentifier;
    public string UniqueKey;
    public PidVid VendorProductPair;
    public Guid HashGuid;
    public DeviceDescriptor()
    {
        Labels = new DeviceLabels();
        Options = new ControllerFlags();
    }
    public void InitializeIdentity()
    {
        VendorProductPair = new PidVid((ushort)ProductId, (ushort)VendorId);
        string identity = Identifier;
        if (!string.IsNullOrEmpty(Suffix))
        {
            identity = string.Concat(Identifier, Suffix);
        }
        HashGuid = MiscTools.CreateGuidHashSHA1(identity);
    }
    public bool Matches(DeviceDescriptor c)
    {
        if (c == null)
        {
            return false;
        }
        if (VendorId != c.VendorId)
        {
            return false;
        }
        if (ProductId != c.ProductId)
        {
            return false;
        }
        if (HardwareIdentifier != c.HardwareIdentifier)
        {
            return false;
        }
        if (IsEnabled != c.IsEnabled)
        {
            return false;
        }
        if (Identifier != c.Identifier)
        {
            return false;
        }
        return true;
    }
    public class DeviceLabels
    {
        public string KeyName;
        public string ButtonName;
        public string AxisName;
        public string NegativeName;
        public string PositiveName;
        public string HalfAxisName;
        public string Caption;
        public string Tooltip;
        public string Hint;
    }
}
