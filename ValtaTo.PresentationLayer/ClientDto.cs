/*
 * Nested data-holder classes for drill-through points, sort columns and brief visual unit details,
 * each made only of paired private fields and public get/set properties, with no other logic. A
 * DrillThruDP carries a list of DrillThruDimDP entries, so one drill-through point can hold many
 * dimension coordinates. Constructors set integer ids to -1 and strings to empty text, except in
 * BriefVisualUnitInfo, which has no constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web.Services;

using ValtaTo.DataTransferObjects;


namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// The outer class only has an empty constructor; the nested classes carry the data.
    /// </summary>
    public class ClientDto
    {
        // DP stands for Data Point
        public ClientDto()
        {
        }

        /// <summary>
        /// One dimension coordinate inside a drill-through point: two integer ids and a text value.
        /// </summary>
        public class DrillThruDimDP
        {
            private int _mdId;
            public int mdId
            {
                get { return this._mdId; }
                set { this._mdId = value; }
            }

            private int _mdBId;
            public int mdBId
            {
                get { return this._mdBId; }
                set { this._mdBId = value; }
            }

            private string _val;
            public string val
            {
                get { return this._val; }
                set { this._val = value; }
            }

            /// <summary>
            /// A new instance holds mdId -1, mdBId -1 and an empty val, never null.
            /// </summary>
            public DrillThruDimDP()
            {
                this.mdId = -1;
                this.mdBId = -1;
                this.val = String.Empty;
            }
        }

        /// <summary>
        /// A drill-through point for one cell: the cell id, two integer ids and its dimension
        /// coordinates.
        /// </summary>
        public class DrillThruDP
        {
            private string _cellId;
            public string cellId
            {
                get { return this._cellId; }
                set { this._cellId = value; }
            }

            private int _meId;
            public int meId
            {
                get { return this._meId; }
                set { this._meId = value; }
            }

            private int _vuDeId;
            public int vuDeId
            {
                get { return this._vuDeId; }
                set { this._vuDeId = value; }
            }

            private List<DrillThruDimDP> _dimDPs;
            public List<DrillThruDimDP> dimDPs
            {
                get { return this._dimDPs; }
                set { this._dimDPs = value; }
            }

            public DrillThruDP()
            {
                this.cellId = String.Empty;

                this.meId = -1;
                this.vuDeId = -1;

                // The list is created here so callers can Add to dimDPs at once; the public setter
                // can still swap it for another list or null.
                this.dimDPs = new List<DrillThruDimDP>();
            }
        }

        /// <summary>
        /// Pairs a cell id with the name of the column to sort by; both start as empty strings.
        /// </summary>
        public class SortColDP
        {
            private string _cellId;
            public string cellId
            {
                get { return this._cellId; }
                set { this._cellId = value; }
            }

            private string _sortColName;
            public string sortColName
            {
                get { return this._sortColName; }
                set { this._sortColName = value; }
            }

            public SortColDP()
            {
                this.cellId = String.Empty;
                this.sortColName = String.Empty;
            }
        }

        /// <summary>
        /// With no constructor, a new instance starts with id and userId 0, every string null and
        /// isSummary false, unlike the -1 and empty-string defaults of the sibling classes.
        /// </summary>
        public class BriefVisualUnitInfo
        {
            private int _id;
            public int id
            {
                get { return this._id; }
                set { this._id = value; }
            }
            private string _name;
            public string name
            {
                get { return this._name; }
                set { this._name = value; }
            }
            private string _description;
            public string description
            {
                get { return this._description; }
                set { this._description = value; }
            }
            private int _userId;
            public int userId
            {
                get { return this._userId; }
                set { this._userId = value; }
            }
            private string _createdBy;
            public string createdBy
            {
                get { return this._createdBy; }
                set { this._createdBy = value; }
            }
            /// <summary>
            /// The dates are kept as plain strings, so this class applies no parsing or format.
            /// </summary>
            private string _createdOn;
            public string createdOn
            {
                get { return this._createdOn; }
                set { this._createdOn = value; }
            }
            private string _lastUpdatedOn;
            public string lastUpdatedOn
            {
                get { return this._lastUpdatedOn; }
                set { this._lastUpdatedOn = value; }
            }

            private bool _isSummary;
            public bool isSummary
            {
                get { return this._isSummary; }
                set { this._isSummary = value; }
            }
        }

    }
}
