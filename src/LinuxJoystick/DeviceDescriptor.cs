/*
 * Describes one detected device: string fields read from the system, numeric vendor and product
 * ids, and per-category capability strings. InitializeIdentity derives a vendor/product pair and a
 * hash Guid, so it must run after Identifier, Suffix and the ids are filled in. Matches decides
 * whether two descriptors count as the same device.
 */
using System;
using Rewired;
using Rewired.Utils;
using Rewired.Data;
using Rewired.Interfaces;

class DeviceDescriptor
{
    public string InputSysPath;
    public readonly DeviceLabels Capabilities;
    public readonly ControllerFlags ForceFeedback;
    public string SysPath;
    public string Suffix;
    public string SysNum;
    public string DevNode;
    public string Identifier;
    public string DevType;
    public string HardwareName;
    public bool IsInitialized;
    public bool IsBluetoothDevice;
    public string BusType;
    public string BluetoothAddress;
    public string Version;
    public int VendorId;
    public int ProductId;
    public string Manufacturer;
    public string HardwareIdentifier;
    public string SerialNumber;
    public PidVid VendorProductPair;
    public Guid HashGuid;
    public DeviceDescriptor()
    {
        Capabilities = new DeviceLabels();
        ForceFeedback = new ControllerFlags();
    }
    public void InitializeIdentity()
    {
        // Both ids are narrowed to ushort, and the product id is passed before the vendor id.
        VendorProductPair = new PidVid((ushort)ProductId, (ushort)VendorId);
        string identity = Identifier;
        // A non-empty Suffix is appended, so descriptors that share an Identifier but have
        // different suffixes hash to different Guids.
        if (!string.IsNullOrEmpty(Suffix))
        {
            identity = string.Concat(Identifier, Suffix);
        }
        HashGuid = MiscTools.CreateGuidHashSHA1(identity);
    }
    /// <summary>
    /// Compares only the ids, hardware identifier, Bluetooth flag and Identifier. Suffix, serial
    /// number and paths are ignored, so descriptors that differ only in those still match.
    /// </summary>
    public bool Matches(DeviceDescriptor other)
    {
        if (other == null)
        {
            return false;
        }
        if (VendorId != other.VendorId)
        {
            return false;
        }
        if (ProductId != other.ProductId)
        {
            return false;
        }
        if (HardwareIdentifier != other.HardwareIdentifier)
        {
            return false;
        }
        if (IsBluetoothDevice != other.IsBluetoothDevice)
        {
            return false;
        }
        if (Identifier != other.Identifier)
        {
            return false;
        }
        return true;
    }
    public class DeviceLabels
    {
        public string Key;
        public string Led;
        public string Msc;
        public string Rel;
        public string Snd;
        public string Sw;
        public string Ff;
        public string Abs;
        public string Ev;
    }
}
