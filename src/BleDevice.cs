/*
 * Holds the MAC address and name that a scan reports, and can log the new device; only the address
 * is readable, through Adress.
 */
using UnityEngine;

/// <summary>
/// A Bluetooth device found by a scan.
/// </summary>
public class BleDevice
{
    private string m_macadress;

    private string m_name;

    public BleDevice(string macadress, string name, bool log)
    {
        this.m_macadress = macadress;
        this.m_name = name;
        if (log)
        {
            Debug.Log("BleDevice.cs: new device " + name + " at " + macadress);
        }
    }

    public string Adress
    {
        get
        {
            return this.m_macadress;
        }
    }
}
