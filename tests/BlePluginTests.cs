/*
 * Drives the Bluetooth plugin through its report methods and checks which static events fire, in
 * what order and with what payload. Handlers are added to the class-level events and removed in
 * the finally block, so they do not hear other tests' reports. Delayed reports come only when
 * Engine.Step advances time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BlePluginTests
{
    [Fact]
    public void ReportsReachTheEventsWithTheDeviceGivenToConnectAndTheirDelays()
    {
        Engine.NewScene();
        Ble_Plugin plugin = new GameObject("Ble").AddComponent<Ble_Plugin>();
        Engine.LoadScene();
        List<string> events = new List<string>();
        Ble_Plugin.BleDeviceFound found = delegate(BleDevice d) { events.Add("found " + d.Adress); };
        Ble_Plugin.BleDeviceScan scan = delegate(int r) { events.Add("scan " + r); };
        Ble_Plugin.BleDeviceConnect connect = delegate(BleDevice d) { events.Add("connect " + d.Adress); };
        Ble_Plugin.BleReadyForSync ready = delegate(BleDevice d) { events.Add("ready " + d.Adress); };
        Ble_Plugin.BleValueChange value = delegate(string v) { events.Add("value " + v); };
        Ble_Plugin.BleDeviceDisconnect disconnect = delegate(int r, BleDevice d) { events.Add("disconnect " + r + " " + d.Adress); };
        Ble_Plugin.BleDeviceFoundEvent += found;
        Ble_Plugin.BleDeviceScanEvent += scan;
        Ble_Plugin.BleDeviceConnectEvent += connect;
        Ble_Plugin.BleReadyForSyncEvent += ready;
        Ble_Plugin.BleValueChangeEvent += value;
        Ble_Plugin.BleDeviceDisconnectEvent += disconnect;
        try
        {
            // The address is the third comma-separated field: "Pulse,x,AA:01" gives AA:01.
            plugin.ReportMacadressFound("Pulse,x,AA:01");
            plugin.ReportScan("4");
            Ble_Plugin.Connect(new BleDevice("AA:02", "Belt", false));
            // The string is ignored: connect and ready carry the device passed to Connect, AA:02.
            plugin.ReportConnect("ignored");
            plugin.ReadyForSync("ignored");
            Assert.Equal(new[] { "found AA:01", "scan 4", "connect AA:02", "ready AA:02" }, events);

            events.Clear();
            // The value comes upper-cased, "0a1f" to "0A1F". Like the disconnect, it arrives only
            // after time passes.
            plugin.LogAndroid("0a1f");
            plugin.ReportDisconnect("1");
            // Nothing at 0.25 s. The value arrives by 0.35 s and the disconnect by 1.55 s, so its
            // delay is above 0.35 s.
            Engine.Step(0.25f);
            Assert.Empty(events);
            Engine.Step(0.1f);
            Assert.Equal(new[] { "value 0A1F" }, events);
            Engine.Step(1.2f);
            Assert.Equal(new[] { "value 0A1F", "disconnect 1 AA:02" }, events);

            // With only two fields there is no third one to index, so the split lookup throws and
            // no event is raised.
            Assert.Throws<IndexOutOfRangeException>(delegate { plugin.ReportMacadressFound("Pulse,x"); });
        }
        finally
        {
            Ble_Plugin.BleDeviceFoundEvent -= found;
            Ble_Plugin.BleDeviceScanEvent -= scan;
            Ble_Plugin.BleDeviceConnectEvent -= connect;
            Ble_Plugin.BleReadyForSyncEvent -= ready;
            Ble_Plugin.BleValueChangeEvent -= value;
            Ble_Plugin.BleDeviceDisconnectEvent -= disconnect;
        }
    }
}
