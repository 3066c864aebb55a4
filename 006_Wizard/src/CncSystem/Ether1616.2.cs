/*
 * Asks the skin's system for Ether1616 device info, wraps each device with its own block of 16 I/O
 * numbers, and returns the list sorted by device number.
 */
using CncSkinning.Skinning.Sys;
using System;
using System.Collections.Generic;
using System.Net;

namespace Wizard.CncSystem
{
    public class Ether1616
    {
        public const int NumberIO = 16;

        public int? DeviceNumber { get; set; } // zero based and number of ether1616
        public IPAddress IP { get; set; }

        public int StartingIONumber { get; set; } // zero based index

        public static List<Ether1616> FindAll()
        {
            List<CncSkinning.Skinning.Sys.Ether1616Device> devices;

            MainWindow.skin.system.GetEther1616DeviceInfo(out devices);

            List<Ether1616> list = new List<Ether1616>();
            foreach (var device in devices)
            {
                Ether1616 e = new Ether1616
                {
                    DeviceNumber = device.DeviceNumber,
                    IP = device.IP,
                    StartingIONumber = 0x20 + ( Convert.ToInt32(device.DeviceNumber) * NumberIO )
                };
                list.Add(e);
            }
            // Sorts ascending by device number, so the I/O blocks come out in increasing order.
            list.Sort((Ether1616 a, Ether1616 b) => a.DeviceNumber.Value.CompareTo(b.DeviceNumber.Value));
            return list;
        }
    }
}
