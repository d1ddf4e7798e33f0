/*
 * Flat record of one point: identifier, description, coordinates, type and role, plus a default
 * text taken from resources. The record constructor copies a PointRecord and rounds each
 * coordinate to m_decimals places. The parameterless constructor leaves everything except the
 * initializer-set text and precision at default values.
 */
using System;

namespace App.Singletons
{
    public sealed class PointData
    {
        private string m_pointId;
        private string m_description;
        private double m_x;
        private double m_y;
        private double m_z;
        private string m_pointType;
        private string m_pointRole;
        public string DefaultText = Resources.GetString(4250);
        /// <summary>
        /// Field initializers run before the constructor body, so this is already 8 when the record
        /// constructor rounds.
        /// </summary>
        private int m_decimals = 8;

        public PointData()
            {
            }

        public PointData(PointRecord record)
            {
            point_id = record.Id;
            description = record.Description;
            // Math.Round with no mode rounds exact midpoints to even; for example, 1.123456789
            // becomes 1.12345679.
            x = Math.Round(record.Position.X, m_decimals);
            y = Math.Round(record.Position.Y, m_decimals);
            z = Math.Round(record.Position.Z, m_decimals);
            // The role is not taken from the record and stays null here.
            point_type = record.Type;
            DefaultText = Resources.GetString(4250);
            }

        public string point_id
            {
            get
                {
                return m_pointId;
                }
            set
                {
                m_pointId = value;
                }
            }

        public string description
            {
            get
                {
                return m_description;
                }
            set
                {
                m_description = value;
                }
            }

        public double x
            {
            get
                {
                return m_x;
                }
            set
                {
                m_x = value;
                }
            }

        public double y
            {
            get
                {
                return m_y;
                }
            set
                {
                m_y = value;
                }
            }

        public double z
            {
            get
                {
                return m_z;
                }
            set
                {
                m_z = value;
                }
            }

        public string point_type
            {
            get
                {
                return m_pointType;
                }
            set
                {
                m_pointType = value;
                }
            }

        public string point_role
            {
            get
                {
                return m_pointRole;
                }
            set
                {
                m_pointRole = value;
                }
            }
    }
}
