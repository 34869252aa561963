/*
 * Connects Unity code to a Bluetooth LE layer through string messages. Static methods accept
 * commands, while instance methods on the scene object receive callbacks and raise the static
 * events with parsed values. Connect records the chosen device in shared static state, and the
 * later connect, sync and disconnect callbacks pass that stored device to handlers rather than the
 * address they receive, so Connect should come first. Value and disconnect callbacks reach
 * handlers through coroutines after fixed delays, and every log line depends on the shared logging
 * flag.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Numeric codes arrive as decimal strings and are parsed into these values; the same set serves
/// both disconnect and scan-status events.
/// </summary>
public enum disconnectReason
{
	DEVICE_DISABLED_BLUETOOTH = 0,
	DEVICE_OUT_OF_RANGE = 1,
	DEVICE_FORCED_DISCONNECT = 2,
	SCAN_ERROR_NO_BT = 3,
	SCAN_BT_ENABLED = 4,
	DEVICE_DISABLED_GPS = 5,
	SCAN_ERROR_NO_GPS = 6,
	DEVICE_UNEXPECTED_DISCONNECT = 7,
	GPS_READY = 8
}

public class Ble_Plugin : MonoBehaviour
{
    public const string UUID_HEARTRATE = "180d";
    public const string UUID_PEDOMETER = "fff0";
    public const string UUID_WEIGHTSCALE = "78b2";
    public const string UUID_BLOODPRESSURE = "1810";

    /// <summary>
    /// Set only by Connect and read by ReportConnect, ReadyForSync and ReportDisconnect; it stays
    /// null until Connect runs.
    /// </summary>
    private static BleDevice m_currentdevice;

    /// <summary>
    /// Shared by all static and instance methods; set by the first Initialize call, or at any time
    /// by LogEvents.
    /// </summary>
    private static bool b_Loggin = false;

    public delegate void BleDeviceFound(BleDevice device);

    public delegate void BleDeviceConnect(BleDevice device);

    public delegate void BleDeviceDisconnect(int reason, BleDevice device);

    public delegate void BleDeviceScan(int reason);

    public delegate void BleValueChange(string receivedData);

    public delegate void BleReadyForSync(BleDevice device);

    public static event BleValueChange BleValueChangeEvent;
    public static event BleDeviceFound BleDeviceFoundEvent;
    public static event BleDeviceConnect BleDeviceConnectEvent;
    public static event BleDeviceDisconnect BleDeviceDisconnectEvent;
    public static event BleDeviceScan BleDeviceScanEvent;
    public static event BleReadyForSync BleReadyForSyncEvent;

    private static bool btenabled = true;

    public static bool m_IsBleEnabled = false;

    /// <summary>
    /// Assigned in Awake, so if a scene has several of these components, the last one to wake wins.
    /// </summary>
    public static Ble_Plugin m_instance;

    private static bool m_initialized=false;

	private void Awake()
	{
		m_instance = this;
	}

    /// <summary>
    /// Only the first call has effect, because m_initialized blocks later calls from changing the
    /// logging flag; use LogEvents for later changes.
    /// </summary>
    public static void Initialize(bool shouldLog)
    {
        if (!m_initialized)
        {
            b_Loggin = shouldLog;
            if (b_Loggin)
            {
                Debug.Log("Ble_Plugin.cs: Start Initialize");
            }

            m_initialized = true;
        }
    }

    public static void CheckBLEStatus()
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: checking Ble status");
        }
    }

    public static void EnableBluetooth()
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: enabling Bluetooth");
        }
    }

    public static void sendPedocommand(byte[] TXcommandData)
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: sending Command to Pedometer");
        }
    }

    public static void sendWeightScaleCommand(byte[] UtcCmd)
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: sending Command to WeightScale");
        }
    }

    public static void Disconnect()
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: got Disconnect-command, calling _plugin.Call(Disconnect)");
        }
    }

    public static void Connect(BleDevice d)
    {
        m_currentdevice = d;
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: got Connect-Command, sending _plugin.Call(Connect," + d.Adress + ");");
        }
    }

    public static void RestartBluetooth()
    {
    }

    public static void Scan(string[] Device, int SecondsToScan)
    {
        // Joins the features with a trailing comma, so {"180d", "fff0"} gives "180d,fff0,"; an
        // empty array leaves it empty and a null array throws.
        StringBuilder tmpData = new StringBuilder(string.Empty);
        foreach (string bleFeature in Device) {
            tmpData.Append(bleFeature);
            tmpData.Append(',');
        }

        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: got Scan-command");
        }
    }

    public static void gotFeatures(string Device)
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: got gotFeatures-command with " + Device);
        }
    }

    public static void StopScan()
    {
    }

    public static void Stop()
    {
    }

    public void LogAndroid(string receivedValue)
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: Got Value: " + receivedValue);
        }
        StartCoroutine(SendDelayedValueChanged(receivedValue));
    }

    private IEnumerator SendDelayedValueChanged(string receivedValue)
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: delay");
        }
        // Handlers get the value 0.3 seconds later in upper case, so "0a1f" arrives as "0A1F"; the
        // null check runs after the wait, so handlers added during the delay still receive it.
        yield return new WaitForSeconds(0.3f);
        if (BleValueChangeEvent != null)
            {
                BleValueChangeEvent(receivedValue.ToUpper());
            }
        yield return 0;
    }

    public void ReportMacadressFound(string s_DeviceMACAdress)
    {
        // Expects at least three comma-separated fields, with field 0 as the name and field 2 as
        // the address: "Band,x,AA:BB" yields name "Band" and address "AA:BB", and field 1 is
        // ignored. Fewer fields throw IndexOutOfRangeException.
        string[] deviceData = s_DeviceMACAdress.Split(',');
        string macadress = deviceData[2];
        string name = deviceData[0];
        BleDevice device = new BleDevice(macadress, name,b_Loggin);
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: got MAC-Adress from Ble_Device.jar, sending BleDeviceFoundEvent(" + s_DeviceMACAdress + ")");
        }
        if (BleDeviceFoundEvent != null) {
            BleDeviceFoundEvent(device);
        }
    }

    public void ReportScan(string s_reason)
    {
        // int.Parse throws FormatException on non-numeric text; the enum cast only shapes the log
        // line, and codes outside the enum print as the bare number.
        int scanResult = int.Parse(s_reason);
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: Scan stopped due to " + ((disconnectReason)scanResult).ToString());
        }
        if (BleDeviceScanEvent != null) {
            BleDeviceScanEvent(scanResult);
        }
    }

    public void ReportConnect(string macadress)
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: got MAC-Adress from Ble_Device.jar with " + macadress + " via ReportConnect,\nfiring BleDeviceConnectEvent(macadress)");
        }
        if (BleDeviceConnectEvent != null) {
            // Raises the event with the device stored by Connect, not with the received address,
            // so handlers get null if Connect was never called.
            BleDeviceConnectEvent(m_currentdevice);
        }
    }

    public void ReadyForSync(string macadress)
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: got ReadyForSync from Ble_Device.jar with " + macadress + " via ReportConnect,\nfiring BleReadyForSyncEvent(macadress)");
        }
        if (BleReadyForSyncEvent != null) {
            BleReadyForSyncEvent(m_currentdevice);
        }
    }

    public void ReportDisconnect(string s_reason)
    {
        int reason = int.Parse(s_reason);
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: got disconnect-message from Ble_Device.jar via ReportDisconnect, firing BleDeviceDisconnectEvent(" + s_reason + ")");
        }
        // The device is captured now, so a Connect during the 1.5 second wait does not change
        // which device the disconnect reports.
        StartCoroutine(SendDelayedDisconnect(reason, m_currentdevice));
    }

    private IEnumerator SendDelayedDisconnect(int reason,BleDevice device)
    {
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: delayed disconnect");
        }
        yield return new WaitForSeconds(1.5f);
        if (BleDeviceDisconnectEvent != null) {
            BleDeviceDisconnectEvent(reason, device);
        }
    }

    public static void LogEvents(bool log)
    {
        b_Loggin = log;
    }

    private void OnApplicationQuit()
    {
    }

    private void OnApplicationPause(bool pause)
    {
        
        if (b_Loggin) {
            Debug.Log("Ble_Plugin.cs: got on application pause");
        }
        // On resume with btenabled false, reports SCAN_ERROR_NO_BT when this component is disabled
        // and SCAN_BT_ENABLED otherwise.
        if (!pause && !btenabled) {
            if (!base.enabled) {
                int result = (int)disconnectReason.SCAN_ERROR_NO_BT;
                if (b_Loggin) {
                    Debug.Log("Ble_Plugin.cs: user decided not to turn on Bluetooth. Firing Event: BleDeviceScanEvent(" + base.enabled + "," + result.ToString() + ")");
                }
                BleDeviceScanEvent(result);
            }
            else {
                if (b_Loggin) {
                    Debug.Log("Ble_Plugin.cs: User decided to turn on Bluetooth. Firing: BleDeviceScanEvent(" + base.enabled + ",0");
                }
                BleDeviceScanEvent((int)disconnectReason.SCAN_BT_ENABLED);
            }
        }
    }


}
