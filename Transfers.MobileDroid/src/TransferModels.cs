/*
 * Plain data classes with no logic of their own, nested in TransferModels: Transfer holds separate
 * start and finish values, TransferDto holds a single zone, position, mileage and fuel reading,
 * and VehicleAuditDto groups a user, zone and start time with a list of Vehicle entries.
 */
#nullable enable
using System;
using System.Collections.Generic;

namespace Transfers.MobileDroid
{
    public class TransferModels
    {
        public class Transfer
        {
            public int Id { get; set; }
            public string? Identyfier { get; set; }
            public DateTime StartedAt { get; set; }
            /// <summary>
            /// Nullable, unlike StartedAt, so a Transfer can exist without a finish time.
            /// </summary>
            public DateTime? FinishedAt { get; set; }
            public int UserId { get; set; }
            public int StartZoneId { get; set; }
            public int FinishZoneId { get; set; }
            public int StartMileage { get; set; }
            public int FinishMileage { get; set; }
            public decimal StartLat { get; set; }
            public decimal StartLong { get; set; }
            public decimal FinishLat { get; set; }
            public decimal FinishLong { get; set; }
            public decimal FuelLevel { get; set; }
            public int TimeTakenInMins { get; set; }
            public string? TimeTaken { get; set; }
            public string? Comment { get; set; }
            public string? Vehicle { get; set; }
        }

        public class TransferDto
        {
            public int TransferId { get; set; }
            public int ZoneId { get; set; }
            public decimal Lat { get; set; }
            public decimal Long { get; set; }
            public int Mileage { get; set; }
            public decimal FuelLevel { get; set; }
            public int UserId { get; set; }
            /// <summary>
            /// null! only silences the nullable-reference warning; the property still starts as
            /// null until assigned.
            /// </summary>
            public string Vehicle { get; set; } = null!;
            /// <summary>
            /// Declared nullable yet starts as an empty string, so an unset comment reads as ""
            /// rather than null.
            /// </summary>
            public string? Comment { get; set; } = string.Empty;
            public string Identyfier { get; set; } = string.Empty;
        }

        public class VehicleAuditDto
        {
            public int UserId { get; set; }
            public int ZoneId { get; set; }
            public DateTime StartedAt { get; set; }
            public string? Comment { get; set; } = string.Empty;
            /// <summary>
            /// Starts as an empty list, so vehicles can be added without creating the list first.
            /// </summary>
            public List<Vehicle> Vehicles { get; set; } = new List<Vehicle>();
        }

        public class Vehicle
        {
            public int Id { get; set; }
            public string? Identyfier { get; set; }
            public int Order { get; set; }
            /// <summary>
            /// These text properties start as empty strings, so they are not null on a new
            /// instance.
            /// </summary>
            public string Make { get; set; } = "";
            public string Model { get; set; } = "";
            public string BodyType { get; set; } = "";
            public string GearBox { get; set; } = "";
        }
    }
}
