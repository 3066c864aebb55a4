/*
 * Wraps each Ether1616 device reported by the CNC system in this class, gives it a block of 16 I/O
 * numbers, and returns the devices in device-number order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;

using static MivoLor.CNCPipe.Sys;

namespace Wizard.CncSystem
{
    public class Ether1616
    {
        public const int NumberIO = 16;

        public int? DeviceNumber { get; set; }
        public IPAddress IP { get; set; }
        public int StartingIONumber { get; set; }

        public static List<Ether1616> FindAll()
        {
            List<Ether1616Device> Devices;
            MainWindow.skin.system.GetEther1616DeviceInfo(out Devices);

            List<Ether1616> devices = new List<Ether1616>();
            foreach (var device in Devices)
            {
                var etherDevice = new Wizard.CncSystem.Ether1616();
                etherDevice.DeviceNumber = device.DeviceNumber;
                etherDevice.IP = device.IP;
                // I/O numbering starts at 32, and each device takes its own block of NumberIO
                // numbers; for example, device 2 starts at 32 + 2*16 = 64.
                etherDevice.StartingIONumber = 32 + Convert.ToInt32(device.DeviceNumber) * Ether1616.NumberIO;

                devices.Add(etherDevice);
            }

            // The sort reads .Value, so every DeviceNumber must be set.
            devices.Sort((a, b) => a.DeviceNumber.Value.CompareTo(b.DeviceNumber.Value));

            return devices;
        }
    }
}
