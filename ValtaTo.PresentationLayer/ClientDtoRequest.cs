/*
 * Holds the parameter sets for the many requests the presentation layer accepts, each as a small
 * nested class of public properties over private backing fields. Every nested class except the
 * abstract ClientDtoRequest itself, ExploreMeasure, ExploreFilterable, ExploreDimensionRow,
 * ExploreDimensionCol and ChartFilter derives from ClientDtoRequest, so any request object can be
 * passed around as that one base type. Those five plain classes appear here only as list elements
 * inside larger requests. Most constructors replace the language defaults (0, null, false) with
 * their own starting values: -1 for ids, empty strings, empty lists and fixed paging sizes. No
 * type here validates, compares or converts what is stored; the values a caller assigns are
 * exactly what a reader later gets back.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Services;

namespace ValtaTo.PresentationLayer
{
    /// <summary>
    /// ClientDtoRequestObject class
    /// </summary>
    public class ClientDtoRequestObject
    {
        /// <summary>
        /// The outer class has no fields or behaviour of its own; it only groups the nested types,
        /// so code outside names them as ClientDtoRequestObject.GetDashBoard,
        /// ClientDtoRequestObject.ExploreMeasure and so on, and an instance of the outer class
        /// carries no data.
        /// </summary>
        public ClientDtoRequestObject() { }

        /// <summary>
        /// ClientDtoRequest class
        /// </summary>
        public abstract class ClientDtoRequest
        {
            /// <summary>
            /// ClientDtoRequest constructor
            /// </summary>
            public ClientDtoRequest() { }
        }

        /// <summary>
        /// GetUserVisualUnitsInfo class
        /// </summary>
        public class GetUserVisualUnitsInfo : ClientDtoRequest
        {
            /// <summary>
            /// Every backing field in this file starts at default(T), which is 0 for int, null for
            /// string or list and false for bool, but in this type the constructor body runs after
            /// the initializer and overwrites it with -1, so a fresh instance never shows the 0.
            /// </summary>
            private int _dashBoardId = default(int);
            /// <summary>
            /// The property only reads and writes the backing field, so any int is accepted,
            /// including 0 and other negatives; nothing in this type checks that the id refers to a
            /// real dashboard.
            /// </summary>
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// Chains to the parameterless ClientDtoRequest constructor, which has an empty body,
            /// so all the starting state comes from the assignment below.
            /// </summary>
            public GetUserVisualUnitsInfo()
                : base()
            {
                // -1 serves as the not-supplied value for the dashboard id; for example, a caller
                // that builds the object and sets nothing leaves dashBoardId at -1, while one that
                // sets dashBoardId = 42 overwrites it completely.
                this.dashBoardId = -1;
            }
        }

        /// <summary>
        /// GetDashBoardVUs class
        /// </summary>
        public class GetDashBoardVUs : ClientDtoRequest
        {
            /// <summary>
            /// Same shape and default as GetUserVisualUnitsInfo: one dashboard id, starting at 0
            /// from the initializer and then -1 from the constructor.
            /// </summary>
            private int _dashBoardId = default(int);
            /// <summary>
            /// Plain pass-through property; renaming it changes the public member name that callers
            /// and any name-based binding see, so the lower-case spelling has to stay as is.
            /// </summary>
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            public GetDashBoardVUs()
                : base()
            {
                // Leaves -1 in place until a caller assigns a real id.
                this.dashBoardId = -1;
            }
        }

        /// <summary>
        /// GetDashBoardNotes class
        /// </summary>
        public class GetDashBoardNotes : ClientDtoRequest
        {
            /// <summary>
            /// Backing field for the dashboard whose notes are requested; the constructor resets it
            /// from 0 to -1.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// The request carries nothing but the dashboard id, so a fresh instance is fully
            /// described by that one -1 value.
            /// </summary>
            public GetDashBoardNotes()
                : base()
            {
                this.dashBoardId = -1;
            }
        }

        /// <summary>
        /// AddNewDashBoardNote class
        /// </summary>
        public class AddNewDashBoardNote : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard id for the new note; overwritten with -1 in the constructor so an unset id
            /// is distinguishable from a caller-supplied 0.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }

            /// <summary>
            /// default(string) is null, but the constructor replaces it with an empty string, so a
            /// reader of a fresh instance sees "" rather than null.
            /// </summary>
            private string _dashBoardNote = default(string);
            /// <summary>
            /// The note text is stored exactly as given; there is no trimming, length limit or null
            /// check, so a caller may still assign null after construction.
            /// </summary>
            public string dashBoardNote { get { return this._dashBoardNote; } set { this._dashBoardNote = value; } }
            
            /// <summary>
            /// Sets both fields so that a new note request starts with dashBoardId -1 and an empty
            /// dashBoardNote.
            /// </summary>
            public AddNewDashBoardNote()
                : base()
            {
                this.dashBoardId = -1;
                // An unset note therefore arrives as "", which a reader cannot tell apart from a
                // note the caller deliberately left blank.
                this.dashBoardNote = string.Empty;
            }
        }

        /// <summary>
        /// DeleteDashBoardNote class
        /// </summary>
        public class DeleteDashBoardNote : ClientDtoRequest
        {
            /// <summary>
            /// Identifies the note by its own id rather than by dashboard; this type has no
            /// dashboard id at all.
            /// </summary>
            private int _noteId = default(int);
            /// <summary>
            /// Accepts any int; the constructor's -1 is the only starting value.
            /// </summary>
            public int noteId { get { return this._noteId; } set { this._noteId = value; } }
            public DeleteDashBoardNote()
                : base()
            {
                // -1 marks a note id not yet supplied by the caller.
                this.noteId = -1;
            }
        }

        /// <summary>
        /// GetUserDashBoards class
        /// </summary>
        public class GetUserDashBoards : ClientDtoRequest
        {
            /// <summary>
            /// GetUserDashBoards constructor
            /// </summary>
            public GetUserDashBoards()
                : base()
            {
            }
        }

        /// <summary>
        /// GetDashBoard class
        /// </summary>
        public class GetDashBoard : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard id for fetching one dashboard; reset to -1 by the constructor below.
            /// </summary>
            private int _dashBoardId = default(int);
            /// <summary>
            /// Pass-through property with no range check; 0 and negative ids are stored as given.
            /// </summary>
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// GetDashBoard constructor
            /// </summary>
            public GetDashBoard()
                : base()
            {
                // Starting value -1, the same not-supplied marker used by the other dashboard
                // requests in this file.
                this.dashBoardId = -1;
            }
        }

        /// <summary>
        /// ViewDashBoard class
        /// </summary>
        public class ViewDashBoard : ClientDtoRequest
        {
            /// <summary>
            /// ViewDashBoard has the same single-field shape as GetDashBoard; only the type
            /// differs, so code that dispatches by type is what tells the two apart.
            /// </summary>
            private int _dashBoardId = default(int);
            /// <summary>
            /// Stores whatever id the caller assigns, with no lookup or check.
            /// </summary>
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }

            /// <summary>
            /// ViewDashBoard constructor
            /// </summary>
            public ViewDashBoard()
                : base()
            {
                // Leaves -1 until the caller sets a real dashboard id.
                this.dashBoardId = -1;
            }
        }

        /// <summary>
        /// AddNewDashBoard class
        /// </summary>
        public class AddNewDashBoard : ClientDtoRequest
        {
            /// <summary>
            /// Name of the dashboard to create; this type has no dashboard id field, since it
            /// describes a dashboard that does not exist yet.
            /// </summary>
            private string _dashBoardName = default(string);
            /// <summary>
            /// The name is kept verbatim, including surrounding spaces and an empty value; nothing
            /// here enforces uniqueness or length.
            /// </summary>
            public string dashBoardName { get { return this._dashBoardName; } set { this._dashBoardName = value; } }

            /// <summary>
            /// Optional-looking description, stored as free text like the name.
            /// </summary>
            private string _dashBoardDescription = default(string);
            /// <summary>
            /// Pass-through property; a caller may assign null, which replaces the constructor's
            /// empty string.
            /// </summary>
            public string dashBoardDescription { get { return this._dashBoardDescription; } set { this._dashBoardDescription = value; } }
            
            /// <summary>
            /// AddNewDashBoard constructor
            /// </summary>
            public AddNewDashBoard()
                : base()
            {
                // Both text fields start as empty strings rather than null, so a fresh instance
                // can be read without a null check.
                this.dashBoardName = string.Empty;
                // An unset description is therefore "", the same value a caller would get by
                // clearing it on purpose.
                this.dashBoardDescription = string.Empty;
            }
        }

        /// <summary>
        /// EditDashBoard class
        /// </summary>
        public class EditDashBoard : ClientDtoRequest
        {
            /// <summary>
            /// Identifies the dashboard being edited; starts at -1 after construction.
            /// </summary>
            private int _dashBoardId = default(int);
            /// <summary>
            /// No validation; the edit target is whatever int the caller stores.
            /// </summary>
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }

            /// <summary>
            /// New name for the dashboard, carried alongside the id.
            /// </summary>
            private string _dashBoardName = default(string);
            public string dashBoardName { get { return this._dashBoardName; } set { this._dashBoardName = value; } }

            /// <summary>
            /// New description; like the name it defaults to an empty string.
            /// </summary>
            private string _dashBoardDescription = default(string);
            public string dashBoardDescription { get { return this._dashBoardDescription; } set { this._dashBoardDescription = value; } }
            
            /// <summary>
            /// EditDashBoard constructor
            /// </summary>
            public EditDashBoard()
                : base()
            {
                this.dashBoardId = -1;
                this.dashBoardName = string.Empty;
                // Because the default is "", a reader cannot distinguish "description not
                // provided" from "description cleared" by looking at this object.
                this.dashBoardDescription = string.Empty;
            }
        }

        /// <summary>
        /// CheckDeleteDashBoard class
        /// </summary>
        public class CheckDeleteDashBoard : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard id whose deletion is to be checked; the type carries no other data.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// CheckDeleteDashBoard constructor
            /// </summary>
            public CheckDeleteDashBoard()
                : base()
            {
                // -1 until the caller assigns the dashboard to check.
                this.dashBoardId = -1;
            }
        }

        /// <summary>
        /// DeleteDashBoard class
        /// </summary>
        public class DeleteDashBoard : ClientDtoRequest
        {
            /// <summary>
            /// Same single-field shape as CheckDeleteDashBoard; the two are told apart only by
            /// their type.
            /// </summary>
            private int _dashBoardId = default(int);
            /// <summary>
            /// Pass-through property; assigning an id here does not by itself delete anything,
            /// since this type only stores the value.
            /// </summary>
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// DeleteDashBoard constructor
            /// </summary>
            public DeleteDashBoard()
                : base()
            {
                // A fresh instance targets dashboard -1, the not-supplied marker.
                this.dashBoardId = -1;
            }
        }
        /// <summary>
        /// GetUsers_Share class
        /// </summary>
        public class GetUsers_Share : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard id for which users are listed; the underscore in the type name is part of
            /// the name as written.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// GetUsers_Share constructor
            /// </summary>
            public GetUsers_Share()
                : base()
            {
                // Starts at -1 like the other dashboard ids.
                this.dashBoardId = -1;
            }
        }

        /// <summary>
        /// ShareDashBoardUser class
        /// </summary>
        public class ShareDashBoardUser : ClientDtoRequest
        {
            /// <summary>
            /// The dashboard being shared; paired with a user id below, so both must be set to
            /// describe one share.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// The user receiving the share; a separate backing field from the dashboard id.
            /// </summary>
            private int _userId = default(int);
            /// <summary>
            /// Pass-through property, accepting any int including the -1 sentinel.
            /// </summary>
            public int userId { get { return this._userId; } set { this._userId = value; } }
            /// <summary>
            /// ShareDashBoardUser constructor
            /// </summary>
            public ShareDashBoardUser()
                : base()
            {
                // Both ids start at -1; for example, setting only dashBoardId = 7 leaves userId at
                // -1, so the pair reads as dashboard 7 with no user.
                this.dashBoardId = -1;
                this.userId = -1;
            }
        }

        /// <summary>
        /// RemoveShareDashBoardUser class
        /// </summary>
        public class RemoveShareDashBoardUser : ClientDtoRequest
        {
            /// <summary>
            /// Same dashboard-plus-user pair as ShareDashBoardUser, used by the removal request.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// User whose share is to be removed; starts at -1 after construction.
            /// </summary>
            private int _userId = default(int);
            public int userId { get { return this._userId; } set { this._userId = value; } }
            /// <summary>
            /// RemoveShareDashBoardUser constructor
            /// </summary>
            public RemoveShareDashBoardUser()
                : base()
            {
                // Both ids are reset to -1 so an unfilled request cannot carry the 0 from the
                // initializers.
                this.dashBoardId = -1;
                this.userId = -1;
            }
        }

        /// <summary>
        /// ReorderUserDashBoards class
        /// </summary>
        public class ReorderUserDashBoards : ClientDtoRequest
        {
            /// <summary>
            /// Holds dashboard ids whose list order is the content of the request; List&lt;int&gt;
            /// keeps insertion order and allows duplicates, and nothing here removes them.
            /// </summary>
            private List<int> _dashBoardIds = default(List<int>);
            /// <summary>
            /// The getter returns the stored list itself, not a copy, so adding to the returned
            /// list changes this object; the setter likewise stores the reference it is given.
            /// </summary>
            public List<int> dashBoardIds { get { return this._dashBoardIds; } set { this._dashBoardIds = value; } }
            public ReorderUserDashBoards()
                : base()
            {
                // A new empty list means a fresh instance can be iterated without a null check,
                // until a caller assigns null through the setter.
                this.dashBoardIds = new List<int>();
            }
        }
        
        /// <summary>
        /// DoExpColVisualUnit class
        /// </summary>
        public class DoExpColVisualUnit : ClientDtoRequest
        {
            /// <summary>
            /// Visual unit whose expand or collapse state is carried by this request.
            /// </summary>
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            /// <summary>
            /// Stored as an int rather than a bool; this type puts no limit on its values.
            /// </summary>
            private int _expCol = default(int);
            public int expCol { get { return this._expCol; } set { this._expCol = value; } }
            /// <summary>
            /// Viewer type as a raw int; unlike most other fields here, the constructor does not
            /// assign it.
            /// </summary>
            private int _viewerType = default(int);
            public int viewerType { get { return this._viewerType; } set { this._viewerType = value; } }
            /// <summary>
            /// DoExpColVisualUnit constructor
            /// </summary>
            public DoExpColVisualUnit()
                : base()
            {
                // -1 marks the visual unit id as not supplied.
                this.visualUnitId = -1;
                // expCol starts at 1 while viewerType is left untouched, so a fresh instance holds
                // visualUnitId -1, expCol 1 and viewerType 0.
                this.expCol = 1;
            }
        }

        /// <summary>
        /// GetAllVisualUnits class
        /// </summary>
        public class GetAllVisualUnits : ClientDtoRequest
        {
            /// <summary>
            /// GetAllVisualUnits constructor
            /// </summary>
            public GetAllVisualUnits()
                : base()
            {
            }
        }

        /// <summary>
        /// CreateVisualUnit class
        /// </summary>
        public class CreateVisualUnit : ClientDtoRequest
        {
            /// <summary>
            /// Free-text mode string rather than an enum, so any value can be stored and its exact
            /// spelling matters to whatever reads it.
            /// </summary>
            private string _operationMode = default(string);
            public string operationMode { get { return this._operationMode; } set { this._operationMode = value; } }
            /// <summary>
            /// Target dashboard for the new visual unit; starts at -1.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// Visual unit id that accompanies the mode; starts at -1 like the dashboard id.
            /// </summary>
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            /// <summary>
            /// CreateVisualUnit constructor
            /// </summary>
            public CreateVisualUnit()
                : base()
            {
                // The mode starts as the literal "new"; a caller wanting another mode must
                // overwrite it with the exact string expected.
                this.operationMode = "new";
                this.dashBoardId = -1;
                // With both ids at -1, a fresh instance describes mode "new" with no dashboard and
                // no visual unit chosen.
                this.visualUnitId = -1;
            }
        }

        /// <summary>
        /// AddExistingVisualUnit class
        /// </summary>
        public class AddExistingVisualUnit : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard that an existing visual unit is added to.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// The existing visual unit to add; both ids are needed to describe one placement.
            /// </summary>
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }

            /// <summary>
            /// This constructor has no doc comment but follows the same pattern: chain to the empty
            /// base, then set both ids to -1.
            /// </summary>
            public AddExistingVisualUnit()
                : base()
            {
                this.dashBoardId = -1;
                // Leaves both the dashboard and the visual unit unset until the caller fills them.
                this.visualUnitId = -1;
            }
        }

        /// <summary>
        /// RemoveVisualUnitFromDashBoard class
        /// </summary>
        public class RemoveVisualUnitFromDashBoard : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard from which a visual unit is removed.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// Visual unit to take off that dashboard; same pair shape as AddExistingVisualUnit.
            /// </summary>
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }

            public RemoveVisualUnitFromDashBoard()
                : base()
            {
                // Both ids begin at -1, so a request with only one id set still shows -1 in the
                // other.
                this.dashBoardId = -1;
                this.visualUnitId = -1;
            }
        }

        /// <summary>
        /// DeleteVisualUnit class
        /// </summary>
        public class DeleteVisualUnit : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard id carried with the delete request in addition to the visual unit id.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// Visual unit to delete; this type stores the id only and performs no deletion itself.
            /// </summary>
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            /// <summary>
            /// DeleteVisualUnit constructor
            /// </summary>
            public DeleteVisualUnit()
                : base()
            {
                this.dashBoardId = -1;
                // Both ids reset to -1 after construction.
                this.visualUnitId = -1;
            }
        }

        /// <summary>
        /// Carries one visual unit id; no dashboard id is included in this request.
        /// </summary>
        public class CheckEditSaveVisualUnit : ClientDtoRequest
        {
            private int _visualUnitId = default(int);
            /// <summary>
            /// Pass-through property; any int is stored.
            /// </summary>
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            /// <summary>
            /// CheckEditSaveVisualUnit constructor
            /// </summary>
            public CheckEditSaveVisualUnit()
                : base()
            {
                // -1 until the caller identifies the visual unit.
                this.visualUnitId = -1;
            }
        }

        /// <summary>
        /// Full editable definition of a visual unit: identity, text, viewer type, a preview flag,
        /// a refresh interval and four lists of measures, filters, row dimensions and column
        /// dimensions.
        /// </summary>
        public class EditSaveVisualUnit : ClientDtoRequest 
        {
            /// <summary>
            /// Id of the visual unit being saved; -1 after construction.
            /// </summary>
            private int _id = default(int);
            public int id { get { return this._id; } set { this._id = value; } }
            /// <summary>
            /// Display name, kept verbatim.
            /// </summary>
            private string _name = default(string);
            public string name { get { return this._name; } set { this._name = value; } }
            private string _description = default(string);
            public string description { get { return this._description; } set { this._description = value; } }
            /// <summary>
            /// Viewer type as an int; the constructor fills it from the
            /// Utilities.Helper.VisualUnitViewerType enum.
            /// </summary>
            private int _viewerType = default(int);
            public int viewerType { get { return this._viewerType; } set { this._viewerType = value; } }
            /// <summary>
            /// Single-letter flag held as a string rather than a bool, so any string can be stored.
            /// </summary>
            private string _preview = default(string);
            public string preview { get { return this._preview; } set { this._preview = value; } }
            /// <summary>
            /// Refresh interval as a plain int; the unit is not stated in this type, and the
            /// constructor starts it at 0.
            /// </summary>
            private int _refreshInterval = default(int);
            public int refreshInterval { get { return this._refreshInterval; } set { this._refreshInterval = value; } }
            /// <summary>
            /// Measures of the visual unit, one ExploreMeasure per entry; each entry carries its
            /// own displayOrder, and the list's own order is kept as inserted.
            /// </summary>
            private List<ExploreMeasure> _measures = default(List<ExploreMeasure>);
            public List<ExploreMeasure> measures { get { return this._measures; } set { this._measures = value; } }
            /// <summary>
            /// Filterable fields with their chosen values; see ExploreFilterable for what each
            /// entry carries.
            /// </summary>
            private List<ExploreFilterable> _filterable = default(List<ExploreFilterable>);
            public List<ExploreFilterable> filterable { get { return this._filterable; } set { this._filterable = value; } }
            /// <summary>
            /// Row dimensions; a separate element type from columns so the two lists cannot be
            /// mixed at compile time.
            /// </summary>
            private List<ExploreDimensionRow> _dimensionRow = default(List<ExploreDimensionRow>);
            public List<ExploreDimensionRow> dimensionRow { get { return this._dimensionRow; } set { this._dimensionRow = value; } }
            /// <summary>
            /// Column dimensions, the counterpart of dimensionRow.
            /// </summary>
            private List<ExploreDimensionCol> _dimensionCol = default(List<ExploreDimensionCol>);
            public List<ExploreDimensionCol> dimensionCol { get { return this._dimensionCol; } set { this._dimensionCol = value; } }
            /// <summary>
            /// EditSaveVisualUnit constructor
            /// </summary>
            public EditSaveVisualUnit()
                : base()
            {
                // The constructor gives every field a value, so no property of a fresh instance is
                // null.
                this.id = -1;
                this.name = string.Empty;
                this.description = string.Empty;
                // Casts the Table member of Utilities.Helper.VisualUnitViewerType to int; the
                // stored number comes from that enum's declaration, so renumbering the enum
                // changes what new instances carry.
                this.viewerType = (int)Utilities.Helper.VisualUnitViewerType.Table;
                // The preview flag starts as "N" here, whereas ExploreVisualUnit starts the same
                // property as "Y".
                this.preview = "N";
                // Refresh interval 0 as the starting value.
                this.refreshInterval = 0;
                // Four new empty lists, one per collection, so callers can add entries straight
                // away without creating lists first.
                this.measures = new List<ExploreMeasure>();
                this.filterable = new List<ExploreFilterable>();
                this.dimensionRow = new List<ExploreDimensionRow>();
                this.dimensionCol = new List<ExploreDimensionCol>();
            }
        }

        /// <summary>
        /// Same definition fields and defaults as EditSaveVisualUnit plus a dashboard id, so the
        /// copy can be tied to a dashboard.
        /// </summary>
        public class SaveAsNewVisualUnit : ClientDtoRequest 
        {
            /// <summary>
            /// The dashboard id is the one field EditSaveVisualUnit lacks.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// Id carried alongside the new definition; starts at -1 like the other ids.
            /// </summary>
            private int _id = default(int);
            public int id { get { return this._id; } set { this._id = value; } }
            private string _name = default(string);
            public string name { get { return this._name; } set { this._name = value; } }
            private string _description = default(string);
            public string description { get { return this._description; } set { this._description = value; } }
            private int _viewerType = default(int);
            public int viewerType { get { return this._viewerType; } set { this._viewerType = value; } }
            /// <summary>
            /// Preview flag, starting as "N" as in EditSaveVisualUnit.
            /// </summary>
            private string _preview = default(string);
            public string preview { get { return this._preview; } set { this._preview = value; } }
            private int _refreshInterval = default(int);
            public int refreshInterval { get { return this._refreshInterval; } set { this._refreshInterval = value; } }
            private List<ExploreMeasure> _measures = default(List<ExploreMeasure>);
            public List<ExploreMeasure> measures { get { return this._measures; } set { this._measures = value; } }
            private List<ExploreFilterable> _filterable = default(List<ExploreFilterable>);
            public List<ExploreFilterable> filterable { get { return this._filterable; } set { this._filterable = value; } }
            private List<ExploreDimensionRow> _dimensionRow = default(List<ExploreDimensionRow>);
            public List<ExploreDimensionRow> dimensionRow { get { return this._dimensionRow; } set { this._dimensionRow = value; } }
            private List<ExploreDimensionCol> _dimensionCol = default(List<ExploreDimensionCol>);
            public List<ExploreDimensionCol> dimensionCol { get { return this._dimensionCol; } set { this._dimensionCol = value; } }
            /// <summary>
            /// SaveAsNewVisualUnit constructor
            /// </summary>
            public SaveAsNewVisualUnit()
                : base()
            {
                // Sets the dashboard id first, then the same ten defaults as EditSaveVisualUnit in
                // the same order.
                this.dashBoardId = -1;
                this.id = -1;
                this.name = string.Empty;
                this.description = string.Empty;
                this.viewerType = (int)Utilities.Helper.VisualUnitViewerType.Table;
                // "N" again; only ExploreVisualUnit starts with "Y".
                this.preview = "N";
                this.refreshInterval = 0;
                // Empty lists so a reader can iterate measures, filters and dimensions of a fresh
                // instance without null checks.
                this.measures = new List<ExploreMeasure>();
                this.filterable = new List<ExploreFilterable>();
                this.dimensionRow = new List<ExploreDimensionRow>();
                this.dimensionCol = new List<ExploreDimensionCol>();
            }
        }

        /// <summary>
        /// Same definition fields as EditSaveVisualUnit without a dashboard id; its constructor
        /// differs only in the preview default.
        /// </summary>
        public class ExploreVisualUnit : ClientDtoRequest 
        {
            /// <summary>
            /// Visual unit id, starting at -1.
            /// </summary>
            private int _id = default(int);
            public int id { get { return this._id; } set { this._id = value; } }
            private string _name = default(string);
            public string name { get { return this._name; } set { this._name = value; } }
            private string _description = default(string);
            public string description { get { return this._description; } set { this._description = value; } }
            private int _viewerType = default(int);
            public int viewerType { get { return this._viewerType; } set { this._viewerType = value; } }
            /// <summary>
            /// Preview flag for this request, defaulted to "Y" below.
            /// </summary>
            private string _preview = default(string);
            public string preview { get { return this._preview; } set { this._preview = value; } }
            private int _refreshInterval = default(int);
            public int refreshInterval { get { return this._refreshInterval; } set { this._refreshInterval = value; } }
            private List<ExploreMeasure> _measures = default(List<ExploreMeasure>);
            public List<ExploreMeasure> measures { get { return this._measures; } set { this._measures = value; } }
            private List<ExploreFilterable> _filterable = default(List<ExploreFilterable>);
            public List<ExploreFilterable> filterable { get { return this._filterable; } set { this._filterable = value; } }
            private List<ExploreDimensionRow> _dimensionRow = default(List<ExploreDimensionRow>);
            public List<ExploreDimensionRow> dimensionRow { get { return this._dimensionRow; } set { this._dimensionRow = value; } }
            private List<ExploreDimensionCol> _dimensionCol = default(List<ExploreDimensionCol>);
            public List<ExploreDimensionCol> dimensionCol { get { return this._dimensionCol; } set { this._dimensionCol = value; } }
            /// <summary>
            /// ExploreVisualUnit constructor
            /// </summary>
            public ExploreVisualUnit()
                : base()
            {
                // Sets the same values as EditSaveVisualUnit except preview.
                this.id = -1;
                this.name = string.Empty;
                this.description = string.Empty;
                this.viewerType = (int)Utilities.Helper.VisualUnitViewerType.Table;
                // "Y" is the one default that separates this type from EditSaveVisualUnit, so a
                // caller that never touches preview gets "Y" here and "N" there.
                this.preview = "Y";
                this.refreshInterval = 0;
                // New empty lists for the four collections.
                this.measures = new List<ExploreMeasure>();
                this.filterable = new List<ExploreFilterable>();
                this.dimensionRow = new List<ExploreDimensionRow>();
                this.dimensionCol = new List<ExploreDimensionCol>();
            }
        }

        /// <summary>
        /// List element, not a request: it does not derive from ClientDtoRequest and its
        /// constructor assigns nothing, so a new instance has id 0, displayOrder 0 and
        /// aggregateFunction null, unlike the -1 and "" starting values of the request types.
        /// </summary>
        public class ExploreMeasure
        {
            private int _id = default(int);
            public int id { get { return this._id; } set { this._id = value; } }
            private int _displayOrder = default(int);
            /// <summary>
            /// Position of the measure as an explicit number; it is stored independently of where
            /// the entry sits in the list.
            /// </summary>
            public int displayOrder { get { return this._displayOrder; } set { this._displayOrder = value; } }
            private string _aggregateFunction = default(string);
            /// <summary>
            /// Aggregate function named by free text; null unless the caller assigns it.
            /// </summary>
            public string aggregateFunction { get { return this._aggregateFunction; } set { this._aggregateFunction = value; } }
            /// <summary>
            /// ExploreMeasure constructor
            /// </summary>
            public ExploreMeasure()
            { }
        }

        /// <summary>
        /// List element describing one filterable field and its chosen filter; like ExploreMeasure,
        /// its strings start as null and its ints as 0.
        /// </summary>
        public class ExploreFilterable
        {
            private int _id = default(int);
            public int id { get { return this._id; } set { this._id = value; } }
            private int _displayOrder = default(int);
            public int displayOrder { get { return this._displayOrder; } set { this._displayOrder = value; } }
            
            /// <summary>
            /// Raw filter value as text; no parsing or format check here.
            /// </summary>
            private string _filterValue = default(string);
            public string filterValue { get { return this._filterValue; } set { this._filterValue = value; } }
            /// <summary>
            /// Text shown for the filter, kept separate from the raw value so the two can differ.
            /// </summary>
            private string _filterDisplayText = default(string);
            public string filterDisplayText { get { return this._filterDisplayText; } set { this._filterDisplayText = value; } }
            /// <summary>
            /// Id of a value list for the filter; 0 on a fresh instance because the constructor
            /// does not assign it.
            /// </summary>
            private int _filterValueListId = default(int);
            public int filterValueListId { get { return this._filterValueListId; } set { this._filterValueListId = value; } }
            /// <summary>
            /// Extra filter options as an unstructured string; null until set.
            /// </summary>
            private string _filterOptions = default(string);
            public string filterOptions { get { return this._filterOptions; } set { this._filterOptions = value; } }
            /// <summary>
            /// ExploreFilterable constructor
            /// </summary>
            public ExploreFilterable()
            { }
        }

        /// <summary>
        /// Row dimension element; identical in fields to ExploreDimensionCol but a distinct type.
        /// </summary>
        public class ExploreDimensionRow
        {
            private int _id = default(int);
            public int id { get { return this._id; } set { this._id = value; } }
            private int _displayOrder = default(int);
            public int displayOrder { get { return this._displayOrder; } set { this._displayOrder = value; } }
            /// <summary>
            /// Bin id for the dimension; 0 unless the caller sets it, since the constructor leaves
            /// every field at its default.
            /// </summary>
            private int _metaDataBinId = default(int);
            public int metaDataBinId { get { return this._metaDataBinId; } set { this._metaDataBinId = value; } }
            /// <summary>
            /// ExploreDimensionRow constructor
            /// </summary>
            public ExploreDimensionRow()
            { }
        }

        /// <summary>
        /// Column dimension element; same fields and defaults as ExploreDimensionRow.
        /// </summary>
        public class ExploreDimensionCol
        {
            private int _id = default(int);
            public int id { get { return this._id; } set { this._id = value; } }
            private int _displayOrder = default(int);
            public int displayOrder { get { return this._displayOrder; } set { this._displayOrder = value; } }
            /// <summary>
            /// Bin id for the column dimension; starts at 0.
            /// </summary>
            private int _metaDataBinId = default(int);
            public int metaDataBinId { get { return this._metaDataBinId; } set { this._metaDataBinId = value; } }
            /// <summary>
            /// ExploreDimensionCol constructor
            /// </summary>
            public ExploreDimensionCol()
            { }
        }

        /// <summary>
        /// RunVisualUnitWithId class
        /// </summary>
        public class RunVisualUnitWithId : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard in which the visual unit is run; -1 after construction.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            /// <summary>
            /// A second visual unit id kept separately from visualUnitId; both start at -1, so a
            /// reader can tell which one the caller set.
            /// </summary>
            private int _tempVisualUnitId = default(int);
            public int tempVisualUnitId { get { return this._tempVisualUnitId; } set { this._tempVisualUnitId = value; } }
            /// <summary>
            /// Rows per page; starts at 10.
            /// </summary>
            private int _pageSize = default(int);
            public int pageSize { get { return this._pageSize; } set { this._pageSize = value; } }
            /// <summary>
            /// Page to return; starts at 1. For example, a caller wanting the third page of 25 rows
            /// sets pageNumber = 3 and pageSize = 25; one that sets only pageNumber = 3 keeps
            /// pageSize 10.
            /// </summary>
            private int _pageNumber = default(int);
            public int pageNumber { get { return this._pageNumber; } set { this._pageNumber = value; } }
            private int _viewerType = default(int);
            public int viewerType { get { return this._viewerType; } set { this._viewerType = value; } }
            /// <summary>
            /// Grand total switch; the constructor turns it on, so a caller must set it to false
            /// explicitly to change it.
            /// </summary>
            private bool _grandTotal = default(bool);
            public bool grandTotal { get { return this._grandTotal; } set { this._grandTotal = value; } }
            /// <summary>
            /// Sort column named by free text; empty by default.
            /// </summary>
            private string _sortColumn = default(string);
            public string sortColumn { get { return this._sortColumn; } set { this._sortColumn = value; } }
            /// <summary>
            /// Sort order as free text; the type does not restrict it to any fixed set of words.
            /// </summary>
            private string _sortOrder = default(string);
            public string sortOrder { get { return this._sortOrder; } set { this._sortOrder = value; } }
            /// <summary>
            /// Held as an int, not a bool; the constructor does not assign it, so it stays 0 on a
            /// fresh instance.
            /// </summary>
            private int _forceRefresh = default(int);
            public int forceRefresh { get { return this._forceRefresh; } set { this._forceRefresh = value; } }
            /// <summary>
            /// RunVisualUnitWithId constructor
            /// </summary>
            public RunVisualUnitWithId()
                : base()
            {
                // Dashboard, visual unit and temp ids all start at -1.
                this.dashBoardId = -1;
                this.visualUnitId = -1;
                this.tempVisualUnitId = -1;
                this.pageSize = 10;
                this.pageNumber = 1;
                // Viewer type defaults to the Table member of the enum, cast to int.
                this.viewerType = (int)Utilities.Helper.VisualUnitViewerType.Table;
                // grandTotal starts true even though default(bool) is false.
                this.grandTotal = true;
                this.sortColumn = string.Empty;
                // Empty strings rather than null for both sort fields, so a fresh instance needs
                // no null check before reading them.
                this.sortOrder = string.Empty;
            }
        }

        /// <summary>
        /// RunVisualUnitWithParams class
        /// </summary>
        public class RunVisualUnitWithParams : ClientDtoRequest
        {
            /// <summary>
            /// Same run parameters as RunVisualUnitWithId, except that it has no forceRefresh and
            /// adds a full visual unit definition object.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            private int _tempVisualUnitId = default(int);
            public int tempVisualUnitId { get { return this._tempVisualUnitId; } set { this._tempVisualUnitId = value; } }
            private int _pageSize = default(int);
            public int pageSize { get { return this._pageSize; } set { this._pageSize = value; } }
            private int _pageNumber = default(int);
            public int pageNumber { get { return this._pageNumber; } set { this._pageNumber = value; } }
            private int _viewerType = default(int);
            public int viewerType { get { return this._viewerType; } set { this._viewerType = value; } }
            /// <summary>
            /// The definition object is a DataTransferObjects.DTO_VisualUnit; the constructor
            /// creates an empty one so the property is not null on a fresh instance.
            /// </summary>
            private DataTransferObjects.DTO_VisualUnit _visualUnitDef = default(DataTransferObjects.DTO_VisualUnit);
            /// <summary>
            /// The setter stores the reference it is given, so a caller may swap in its own
            /// definition or assign null.
            /// </summary>
            public DataTransferObjects.DTO_VisualUnit visualUnitDef { get { return this._visualUnitDef; } set { this._visualUnitDef = value; } }
            private bool _grandTotal = default(bool);
            public bool grandTotal { get { return this._grandTotal; } set { this._grandTotal = value; } }
            private string _sortColumn = default(string);
            public string sortColumn { get { return this._sortColumn; } set { this._sortColumn = value; } }
            private string _sortOrder = default(string);
            public string sortOrder { get { return this._sortOrder; } set { this._sortOrder = value; } }

            /// <summary>
            /// RunVisualUnitWithParams constructor
            /// </summary>
            public RunVisualUnitWithParams()
                : base()
            {
                this.dashBoardId = -1;
                this.visualUnitId = -1;
                this.tempVisualUnitId = -1;
                // Paging defaults match RunVisualUnitWithId: 10 rows, page 1.
                this.pageSize = 10;
                this.pageNumber = 1;
                this.viewerType = (int)Utilities.Helper.VisualUnitViewerType.Table;
                // Builds a new DTO_VisualUnit with its parameterless constructor; whatever
                // defaults that type sets become the starting definition.
                this.visualUnitDef = new DataTransferObjects.DTO_VisualUnit();
                // Grand total defaults on, as in RunVisualUnitWithId.
                this.grandTotal = true;
                this.sortColumn = string.Empty;
                this.sortOrder = string.Empty;
            }
        }

        /// <summary>
        /// RunVisualUnitChart class
        /// </summary>
        public class RunVisualUnitChart : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard for the chart run; -1 after construction.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            private int _tempVisualUnitId = default(int);
            public int tempVisualUnitId { get { return this._tempVisualUnitId; } set { this._tempVisualUnitId = value; } }
            /// <summary>
            /// Viewer type for the chart; the constructor sets it from a chart member of the enum
            /// rather than Table.
            /// </summary>
            private int _viewerType = default(int);
            public int viewerType { get { return this._viewerType; } set { this._viewerType = value; } }
            /// <summary>
            /// Int refresh switch, not assigned in the constructor and so 0 on a fresh instance.
            /// </summary>
            private int _forceRefresh = default(int);
            public int forceRefresh { get { return this._forceRefresh; } set { this._forceRefresh = value; } }
            /// <summary>
            /// Chart filters as a list of ChartFilter pairs; empty by default.
            /// </summary>
            private List<ChartFilter> _chartFilter = default(List<ChartFilter>);
            public List<ChartFilter> chartFilter { get { return this._chartFilter; } set { this._chartFilter = value; } }
            /// <summary>
            /// Chart switch settings held as a DataTransferObjects.DTO_ChartSwitch; created empty
            /// by the constructor.
            /// </summary>
            private DataTransferObjects.DTO_ChartSwitch _chartSwitch = default(DataTransferObjects.DTO_ChartSwitch);
            public DataTransferObjects.DTO_ChartSwitch chartSwitch { get { return this._chartSwitch; } set { this._chartSwitch = value; } }
            /// <summary>
            /// RunVisualUnitChart constructor
            /// </summary>
            public RunVisualUnitChart()
                : base()
            {
                // Three ids start at -1, matching the table run requests.
                this.dashBoardId = -1;
                this.visualUnitId = -1;
                this.tempVisualUnitId = -1;
                // Defaults to the Chart_Bar member of the enum, cast to int, so the chart request
                // differs from the table requests in its starting viewer type.
                this.viewerType = (int)Utilities.Helper.VisualUnitViewerType.Chart_Bar;
                // Empty filter list; a chart run with no filters leaves it empty rather than null.
                this.chartFilter = new List<ChartFilter>();
                // A new DTO_ChartSwitch is created so callers can set members on it without
                // creating it first.
                this.chartSwitch = new DataTransferObjects.DTO_ChartSwitch();
            }
        }

        /// <summary>
        /// ChartFilter class
        /// </summary>
        public class ChartFilter
        {
            /// <summary>
            /// Metadata id the filter applies to; starts at -1.
            /// </summary>
            private int _metaDataId = default(int);
            public int metaDataId { get { return this._metaDataId; } set { this._metaDataId = value; } }
            /// <summary>
            /// Filter value as text, paired with the metadata id; no parsing here.
            /// </summary>
            private string _filterValue = default(string);
            public string filterValue { get { return this._filterValue; } set { this._filterValue = value; } }
            /// <summary>
            /// ChartFilter constructor
            /// </summary>
            public ChartFilter()
            {
                // Unlike the Explore* elements, this element type does set its own defaults: -1
                // and an empty string.
                this.metaDataId = -1;
                this.filterValue = string.Empty;
            }
        }

        /// <summary>
        /// Request with no fields; the type alone identifies what is asked for.
        /// </summary>
        public class GetTutorialContent : ClientDtoRequest
        {
            /// <summary>
            /// GetTutorialContent constructor
            /// </summary>
            public GetTutorialContent()
                : base()
            {
            }
        }

        /// <summary>
        /// Visual unit whose parameters are requested.
        /// </summary>
        public class GetVisualUnitParameters : ClientDtoRequest
        {
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            /// <summary>
            /// GetVisualUnitParameters constructor
            /// </summary>
            public GetVisualUnitParameters()
                : base()
            {
                // -1 until set, the same sentinel as the other visual unit ids.
                this.visualUnitId = -1;
            }
        }

        /// <summary>
        /// Field-less request; its constructor only chains to the empty base.
        /// </summary>
        public class GetMeasureList : ClientDtoRequest
        {
            /// <summary>
            /// GetMeasureList constructor
            /// </summary>
            public GetMeasureList()
                : base()
            {
            }
        }

        /// <summary>
        /// Aggregate list request keyed by one int data-type field.
        /// </summary>
        public class GetAggregateList : ClientDtoRequest
        {
            /// <summary>
            /// The name is used as written; the field holds a data-type code as an int with no
            /// range check.
            /// </summary>
            private int _hlDataType = default(int);
            public int hlDataType { get { return this._hlDataType; } set { this._hlDataType = value; } }
            /// <summary>
            /// GetAggregateList constructor
            /// </summary>
            public GetAggregateList()
                : base()
            {
                // Starts at -1, so a fresh instance has no data type chosen.
                this.hlDataType = -1;
            }
        }

        /// <summary>
        /// Field-less request for the filterable list.
        /// </summary>
        public class GetFilterableList : ClientDtoRequest
        {
            /// <summary>
            /// GetFilterableList constructor
            /// </summary>
            public GetFilterableList()
                : base()
            {
            }
        }
        
        /// <summary>
        /// Filter value lookup keyed by a metadata id and a search text.
        /// </summary>
        public class GetFilterValueList : ClientDtoRequest
        {
            private int _metaDataId = default(int);
            public int metaDataId { get { return this._metaDataId; } set { this._metaDataId = value; } }
            /// <summary>
            /// Search text, kept verbatim; empty by default.
            /// </summary>
            private string _filterValueText = default(string);
            public string filterValueText { get { return this._filterValueText; } set { this._filterValueText = value; } }
            /// <summary>
            /// GetFilterValueList constructor
            /// </summary>
            public GetFilterValueList()
                : base()
            {
                // -1 marks the metadata id as not supplied.
                this.metaDataId = -1;
                // An empty search text on a fresh instance; the type itself does not say whether
                // "" means match everything.
                this.filterValueText = string.Empty;
            }
        }

        /// <summary>
        /// Field-less request for the dimension list.
        /// </summary>
        public class GetDimensionList : ClientDtoRequest
        {
            /// <summary>
            /// GetDimensionList constructor
            /// </summary>
            public GetDimensionList()
                : base()
            {
            }
        }

        /// <summary>
        /// Bin list request keyed by one metadata id.
        /// </summary>
        public class GetBinList : ClientDtoRequest
        {
            private int _metaDataId = default(int);
            public int metaDataId { get { return this._metaDataId; } set { this._metaDataId = value; } }
            /// <summary>
            /// GetBinList constructor
            /// </summary>
            public GetBinList()
                : base()
            {
                // -1 until the caller chooses the metadata id.
                this.metaDataId = -1;
            }
        }

        /// <summary>
        /// GetNotifications class
        /// </summary>
        public class GetNotifications : ClientDtoRequest
        {
            /// <summary>
            /// GetNotifications constructor
            /// </summary>
            public GetNotifications()
                : base()
            {
            }
        }

        /// <summary>
        /// SaveVURubric class
        /// </summary>
        public class SaveVURubric : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard the rubric is saved for; -1 after construction.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// Rubric id, kept separate from the user rubric id below; both start at -1.
            /// </summary>
            private int _rubricId = default(int);
            public int rubricId { get { return this._rubricId; } set { this._rubricId = value; } }
            /// <summary>
            /// User-specific rubric id, paired with userRubricRanges as rubricId is paired with
            /// rubricRanges.
            /// </summary>
            private int _userRubricId = default(int);
            public int userRubricId { get { return this._userRubricId; } set { this._userRubricId = value; } }
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            /// <summary>
            /// Metadata id of the measured value; -1 by default.
            /// </summary>
            private int _metaDataId = default(int);
            public int metaDataId { get { return this._metaDataId; } set { this._metaDataId = value; } }
            /// <summary>
            /// Data type as free text, unlike GetAggregateList which carries an int.
            /// </summary>
            private string _dataType = default(string);
            public string dataType { get { return this._dataType; } set { this._dataType = value; } }
            /// <summary>
            /// Aggregate function as free text; empty by default.
            /// </summary>
            private string _aggregateFunction = default(string);
            public string aggregateFunction { get { return this._aggregateFunction; } set { this._aggregateFunction = value; } }
            /// <summary>
            /// Ranges for the rubric; a List&lt;RubricRange&gt; whose order is kept as inserted.
            /// </summary>
            private List<RubricRange> _rubricRanges = default(List<RubricRange>);
            public List<RubricRange> rubricRanges { get { return this._rubricRanges; } set { this._rubricRanges = value; } }
            /// <summary>
            /// A second, separate list of the same element type for the user rubric; entries in one
            /// list do not appear in the other unless a caller adds them to both.
            /// </summary>
            private List<RubricRange> _userRubricRanges = default(List<RubricRange>);
            public List<RubricRange> userRubricRanges { get { return this._userRubricRanges; } set { this._userRubricRanges = value; } }
            /// <summary>
            /// SaveVURubric constructor
            /// </summary>
            public SaveVURubric()
                : base()
            {
                // Every id in this request starts at -1.
                this.dashBoardId = -1;
                this.rubricId = -1;
                this.userRubricId = -1;
                this.visualUnitId = -1;
                this.metaDataId = -1;
                // Text fields start as empty strings.
                this.dataType = string.Empty;
                this.aggregateFunction = string.Empty;
                // Both range lists start empty, so a save with no ranges carries two empty lists
                // rather than nulls.
                this.rubricRanges = new List<RubricRange>();
                this.userRubricRanges = new List<RubricRange>();
            }
        }

        /// <summary>
        /// Range element that derives from ClientDtoRequest, so it can also be handled through the
        /// base type.
        /// </summary>
        public class RubricRange : ClientDtoRequest
        {
            /// <summary>
            /// Range type as an int; -1 after construction.
            /// </summary>
            private int _rangeType = default(int);
            public int rangeType { get { return this._rangeType; } set { this._rangeType = value; } }
            /// <summary>
            /// Nullable lower bound; the constructor sets it to 0, so it holds null only if a
            /// caller assigns null.
            /// </summary>
            private float? _lowValue = default(float?);
            public float? lowValue { get { return this._lowValue; } set { this._lowValue = value; } }
            /// <summary>
            /// Nullable upper bound, same treatment; nothing here checks that highValue is at least
            /// lowValue.
            /// </summary>
            private float? _highValue = default(float?);
            public float? highValue { get { return this._highValue; } set { this._highValue = value; } }
            /// <summary>
            /// Label for the range as free text.
            /// </summary>
            private string _rangeName = default(string);
            public string rangeName { get { return this._rangeName; } set { this._rangeName = value; } }
            /// <summary>
            /// RubricRange constructor
            /// </summary>
            public RubricRange()
                : base()
            {
                this.rangeType = -1;
                // Both bounds start at 0F, so a fresh range spans 0 to 0 rather than being
                // unbounded.
                this.lowValue = 0F;
                this.highValue = 0F;
                // Empty name by default.
                this.rangeName = string.Empty;
            }
        }

        /// <summary>
        /// Invitees class
        /// </summary>
        public class Invitees : ClientDtoRequest
        {
            /// <summary>
            /// Invitation request: a list of people and one message shared by all of them.
            /// </summary>
            private List<Invitee> _invitees = default(List<Invitee>);
            public List<Invitee> invitees { get { return this._invitees; } set { this._invitees = value; } }
            /// <summary>
            /// Message text applies to the whole request, not per invitee.
            /// </summary>
            private string _message = default(string);
            public string message { get { return this._message; } set { this._message = value; } }
            /// <summary>
            /// Invitees constructor
            /// </summary>
            public Invitees()
                : base()
            {
                // Empty invitee list; a request with no entries remains valid as data.
                this.invitees = new List<Invitee>();
                // Empty message by default rather than null.
                this.message = string.Empty;
            }
        }

        /// <summary>
        /// One invitee; derives from ClientDtoRequest like the other list elements above.
        /// </summary>
        public class Invitee : ClientDtoRequest
        {
            private string _firstName = default(string);
            public string firstName { get { return this._firstName; } set { this._firstName = value; } }
            private string _lastName = default(string);
            public string lastName { get { return this._lastName; } set { this._lastName = value; } }
            /// <summary>
            /// Address stored as typed; this type does no format check.
            /// </summary>
            private string _emailAddress = default(string);
            public string emailAddress { get { return this._emailAddress; } set { this._emailAddress = value; } }
            /// <summary>
            /// Invitee constructor
            /// </summary>
            public Invitee()
                : base()
            {
                // All three text fields start as empty strings.
                this.firstName = string.Empty;
                this.lastName = string.Empty;
                this.emailAddress = string.Empty;
            }
        }

        /// <summary>
        /// UserAccount class
        /// </summary>
        public class UserAccount : ClientDtoRequest
        {
            /// <summary>
            /// User account fields: ids, provider data, permission flags, a comment, a status code
            /// and a list of attributes.
            /// </summary>
            private int _userId = default(int);
            public int userId { get { return this._userId; } set { this._userId = value; } }
            private int _roleId = default(int);
            public int roleId { get { return this._roleId; } set { this._roleId = value; } }
            private int _groupId = default(int);
            public int groupId { get { return this._groupId; } set { this._groupId = value; } }
            /// <summary>
            /// Provider id stored as a string, whereas providerId below is an int.
            /// </summary>
            private string _nationalProviderID = default(string);
            public string nationalProviderID { get { return this._nationalProviderID; } set { this._nationalProviderID = value; } }
            /// <summary>
            /// Numeric provider id, separate from nationalProviderID; -1 by default.
            /// </summary>
            private int _providerId = default(int);
            public int providerId { get { return this._providerId; } set { this._providerId = value; } }
            private string _organizationName = default(string);
            public string organizationName { get { return this._organizationName; } set { this._organizationName = value; } }
            /// <summary>
            /// Permission flags as bools; all default to false.
            /// </summary>
            private bool _makePowerUser = default(bool);
            public bool makePowerUser { get { return this._makePowerUser; } set { this._makePowerUser = value; } }
            private bool _allowDataExport = default(bool);
            public bool allowDataExport { get { return this._allowDataExport; } set { this._allowDataExport = value; } }
            private bool _allowPatientLookup = default(bool);
            public bool allowPatientLookup { get { return this._allowPatientLookup; } set { this._allowPatientLookup = value; } }
            /// <summary>
            /// allowDataFix and allowUserNote are not assigned in the constructor, but
            /// default(bool) already makes them false.
            /// </summary>
            private bool _allowDataFix = default(bool);
            public bool allowDataFix { get { return this._allowDataFix; } set { this._allowDataFix = value; } }
            private bool _allowUserNote = default(bool);
            public bool allowUserNote { get { return this._allowUserNote; } set { this._allowUserNote = value; } }
            private string _comment = default(string);
            public string comment { get { return this._comment; } set { this._comment = value; } }
            /// <summary>
            /// Status code as an int; not assigned in the constructor, so a fresh instance holds 0,
            /// not -1.
            /// </summary>
            private int _userNewStatus = default(int);
            public int userNewStatus { get { return this._userNewStatus; } set { this._userNewStatus = value; } }
            /// <summary>
            /// Attribute selections, one UserAttribute per metadata id.
            /// </summary>
            private List<UserAttribute> _attributes = default(List<UserAttribute>);
            public List<UserAttribute> attributes { get { return this._attributes; } set { this._attributes = value; } }
            /// <summary>
            /// UserAccount constructor
            /// </summary>
            public UserAccount()
                : base()
            {
                // The id fields userId, roleId, groupId and providerId start at -1.
                this.userId = -1;
                this.roleId = -1;
                this.groupId = -1;
                this.nationalProviderID = string.Empty;
                this.providerId = -1;
                this.organizationName = string.Empty;
                // Assigns false explicitly, matching what default(bool) already gave.
                this.makePowerUser = false;
                this.comment = string.Empty;
                // Empty attribute list so callers can add entries without creating the list.
                this.attributes = new List<UserAttribute>();
                this.allowDataExport = false;
                // The last two explicit flags; allowDataFix, allowUserNote and userNewStatus keep
                // their language defaults.
                this.allowPatientLookup = false;
            }
        }

        /// <summary>
        /// One attribute selection: a metadata id and the value ids chosen for it.
        /// </summary>
        public class UserAttribute : ClientDtoRequest
        {
            private int _metaDataId = default(int);
            public int metaDataId { get { return this._metaDataId; } set { this._metaDataId = value; } }
            /// <summary>
            /// Several value ids per attribute; List&lt;int&gt; keeps order and allows duplicates.
            /// </summary>
            private List<int> _metaDataValueIds = default(List<int>);
            public List<int> metaDataValueIds { get { return this._metaDataValueIds; } set { this._metaDataValueIds = value; } }
            /// <summary>
            /// UserAttribute constructor
            /// </summary>
            public UserAttribute()
                : base()
            {
                // -1 until the metadata id is supplied.
                this.metaDataId = -1;
                // Empty value list, so an attribute with nothing selected carries an empty list.
                this.metaDataValueIds = new List<int>();
            }
        }

        /// <summary>
        /// Drill-through request identified by visual unit, temp id, cell and drill parameters,
        /// with paging.
        /// </summary>
        public class DrillThruVisualUnitWithId : ClientDtoRequest
        {
            private int _vuId = default(int);
            public int vuId { get { return this._vuId; } set { this._vuId = value; } }
            private int _vuTempId = default(int);
            public int vuTempId { get { return this._vuTempId; } set { this._vuTempId = value; } }
            /// <summary>
            /// Cell identifier as a string; no format is imposed here.
            /// </summary>
            private string _cellId = default(string);
            public string cellId { get { return this._cellId; } set { this._cellId = value; } }
            /// <summary>
            /// Cell value as text, kept separate from the id.
            /// </summary>
            private string _cellValue = default(string);
            public string cellValue { get { return this._cellValue; } set { this._cellValue = value; } }
            /// <summary>
            /// Paging for the drill-through rows: 10 per page, page 1 by default.
            /// </summary>
            private int _pageSize = default(int);
            public int pageSize { get { return this._pageSize; } set { this._pageSize = value; } }
            private int _pageNumber = default(int);
            public int pageNumber { get { return this._pageNumber; } set { this._pageNumber = value; } }
            /// <summary>
            /// Drill parameters held as a ClientDto.DrillThruDP; created empty in the constructor.
            /// </summary>
            private ClientDto.DrillThruDP _drillThruDP = default(ClientDto.DrillThruDP);
            public ClientDto.DrillThruDP drillThruDP { get { return this._drillThruDP; } set { this._drillThruDP = value; } }
            /// <summary>
            /// Set id for the drill-through; -1 by default.
            /// </summary>
            private int _drillThruSetId = default(int);
            public int drillThruSetId { get { return this._drillThruSetId; } set { this._drillThruSetId = value; } }
            /// <summary>
            /// DrillThruVisualUnitWithId constructor
            /// </summary>
            public DrillThruVisualUnitWithId()
                : base()
            {
                // Both visual unit ids start at -1.
                this.vuId = -1;
                this.vuTempId = -1;
                this.cellId = string.Empty;
                this.cellValue = string.Empty;
                this.pageSize = 10;
                this.pageNumber = 1;
                // Creating the DrillThruDP here means a fresh instance never has a null
                // drillThruDP until a caller assigns one.
                this.drillThruDP = new ClientDto.DrillThruDP();
                this.drillThruSetId = -1;
            }
        }

        /// <summary>
        /// Same fields and defaults as DrillThruVisualUnitWithId, as a separate type for the export
        /// request.
        /// </summary>
        public class ExportVUDrillThruData : ClientDtoRequest
        {
            private int _vuId = default(int);
            public int vuId { get { return this._vuId; } set { this._vuId = value; } }
            private int _vuTempId = default(int);
            public int vuTempId { get { return this._vuTempId; } set { this._vuTempId = value; } }
            /// <summary>
            /// Cell identifier, as in the drill-through request.
            /// </summary>
            private string _cellId = default(string);
            public string cellId { get { return this._cellId; } set { this._cellId = value; } }
            private string _cellValue = default(string);
            public string cellValue { get { return this._cellValue; } set { this._cellValue = value; } }
            private int _pageSize = default(int);
            public int pageSize { get { return this._pageSize; } set { this._pageSize = value; } }
            private int _pageNumber = default(int);
            public int pageNumber { get { return this._pageNumber; } set { this._pageNumber = value; } }
            /// <summary>
            /// Drill parameters, created empty by the constructor below.
            /// </summary>
            private ClientDto.DrillThruDP _drillThruDP = default(ClientDto.DrillThruDP);
            public ClientDto.DrillThruDP drillThruDP { get { return this._drillThruDP; } set { this._drillThruDP = value; } }
            private int _drillThruSetId = default(int);
            public int drillThruSetId { get { return this._drillThruSetId; } set { this._drillThruSetId = value; } }
            /// <summary>
            /// ExportVUDrillThruData constructor
            /// </summary>
            public ExportVUDrillThruData()
                : base()
            {
                this.vuId = -1;
                this.vuTempId = -1;
                this.cellId = string.Empty;
                this.cellValue = string.Empty;
                // Export paging starts at 10 rows, page 1, the same as the drill-through request.
                this.pageSize = 10;
                this.pageNumber = 1;
                // New DrillThruDP, as in DrillThruVisualUnitWithId.
                this.drillThruDP = new ClientDto.DrillThruDP();
                this.drillThruSetId = -1;
            }
        }

        /// <summary>
        /// Export request for a visual unit's data with paging only; no dashboard id is included.
        /// </summary>
        public class ExportVUData : ClientDtoRequest
        {
            private int _vuId = default(int);
            public int vuId { get { return this._vuId; } set { this._vuId = value; } }
            /// <summary>
            /// Rows per page for the export; starts at 10.
            /// </summary>
            private int _pageSize = default(int);
            public int pageSize { get { return this._pageSize; } set { this._pageSize = value; } }
            private int _pageNumber = default(int);
            public int pageNumber { get { return this._pageNumber; } set { this._pageNumber = value; } }
            /// <summary>
            /// ExportVUData constructor
            /// </summary>
            public ExportVUData()
                : base()
            {
                // -1 visual unit id, 10 rows, page 1.
                this.vuId = -1;
                this.pageSize = 10;
                this.pageNumber = 1;
            }
        }

        /// <summary>
        /// Lookup keys as four independent strings; nothing here requires a particular one to be
        /// set.
        /// </summary>
        public class PatientLookup : ClientDtoRequest
        {
            /// <summary>
            /// Record number as text, so leading zeros are kept.
            /// </summary>
            private string _patientMRN = default(string);
            public string patientMRN { get { return this._patientMRN; } set { this._patientMRN = value; } }
            /// <summary>
            /// Accession number as text.
            /// </summary>
            private string _accessionNumber = default(string);
            public string accessionNumber { get { return this._accessionNumber; } set { this._accessionNumber = value; } }
            /// <summary>
            /// Patient key as text.
            /// </summary>
            private string _patientKey = default(string);
            public string patientKey { get { return this._patientKey; } set { this._patientKey = value; } }
            /// <summary>
            /// Order key as text.
            /// </summary>
            private string _fillerOrderKey = default(string);
            public string fillerOrderKey { get { return this._fillerOrderKey; } set { this._fillerOrderKey = value; } }
            /// <summary>
            /// PatientLookup constructor
            /// </summary>
            public PatientLookup()
                : base()
            {
                // All four keys start empty, so a reader can see which ones the caller filled by
                // checking for "".
                this.patientMRN = string.Empty;
                this.accessionNumber = string.Empty;
                this.patientKey = string.Empty;
                this.fillerOrderKey = string.Empty;
            }
        }

        /// <summary>
        /// Field-less request for roles.
        /// </summary>
        public class GetRoles : ClientDtoRequest
        {
            /// <summary>
            /// GetRoles constructor
            /// </summary>
            public GetRoles()
                : base()
            {
            }
        }

        /// <summary>
        /// Field-less request for groups.
        /// </summary>
        public class GetGroups : ClientDtoRequest
        {
            /// <summary>
            /// GetGroups constructor
            /// </summary>
            public GetGroups()
                : base()
            {
            }
        }

        /// <summary>
        /// Filters users by a status name held as a string.
        /// </summary>
        public class GetUsersByStatus : ClientDtoRequest
        {
            private string _userStatus = default(string);
            /// <summary>
            /// Accepts any string, not only enum member names.
            /// </summary>
            public string userStatus { get { return this._userStatus; } set { this._userStatus = value; } }
            /// <summary>
            /// GetUsersByStatus constructor
            /// </summary>
            public GetUsersByStatus()
            {
                // Enum ToString yields the member name, so the default is the text "Pending";
                // renaming that enum member changes this string.
                this.userStatus = Utilities.Helper.UserStatus.Pending.ToString();
            }
        }

        /// <summary>
        /// Provider search by one text field.
        /// </summary>
        public class FindProviders : ClientDtoRequest
        {
            private string _findText = default(string);
            public string findText { get { return this._findText; } set { this._findText = value; } }
            /// <summary>
            /// FindProviders constructor
            /// </summary>
            public FindProviders()
                : base()
            {
                // Empty search text by default.
                this.findText = string.Empty;
            }
        }

        /// <summary>
        /// Field-less request for user attributes.
        /// </summary>
        public class GetUserAttributes : ClientDtoRequest
        {
            /// <summary>
            /// GetUserAttributes constructor
            /// </summary>
            public GetUserAttributes()
                : base()
            {
            }
        }

        /// <summary>
        /// Saved attributes for one user id.
        /// </summary>
        public class GetUserSavedAttributes : ClientDtoRequest
        {
            private int _userId = default(int);
            /// <summary>
            /// Spelled UserId with a capital U, unlike the lower-case userId on every other type
            /// here, so code matching by name must use this spelling.
            /// </summary>
            public int UserId { get { return _userId; } set { _userId = value; } }
            /// <summary>
            /// GetUserSavedAttributes constructor
            /// </summary>
            public GetUserSavedAttributes()
            {
                // -1 until a user is specified.
                this.UserId = -1;
            }
        }

        /// <summary>
        /// Approval fields: a subset of UserAccount without providerId, the data-fix and note
        /// flags, the status code or the attribute list.
        /// </summary>
        public class ApproveUserAccount : ClientDtoRequest
        {
            private int _userId = default(int);
            public int userId { get { return this._userId; } set { this._userId = value; } }
            private int _roleId = default(int);
            public int roleId { get { return this._roleId; } set { this._roleId = value; } }
            private int _groupId = default(int);
            public int groupId { get { return this._groupId; } set { this._groupId = value; } }
            /// <summary>
            /// Provider id as a string, as on UserAccount.
            /// </summary>
            private string _nationalProviderID = default(string);
            public string nationalProviderID { get { return this._nationalProviderID; } set { this._nationalProviderID = value; } }
            private string _organizationName = default(string);
            public string organizationName { get { return this._organizationName; } set { this._organizationName = value; } }
            /// <summary>
            /// Power-user flag; explicitly set to false below.
            /// </summary>
            private bool _makePowerUser = default(bool);
            public bool makePowerUser { get { return this._makePowerUser; } set { this._makePowerUser = value; } }
            private string _comment = default(string);
            public string comment { get { return this._comment; } set { this._comment = value; } }
            /// <summary>
            /// Export permission; not assigned in the constructor, so it stays at default(bool),
            /// false.
            /// </summary>
            private bool _allowDataExport = default(bool);
            public bool allowDataExport { get { return this._allowDataExport; } set { this._allowDataExport = value; } }
            /// <summary>
            /// Lookup permission; likewise left at false by default.
            /// </summary>
            private bool _allowPatientLookup = default(bool);
            public bool allowPatientLookup { get { return this._allowPatientLookup; } set { this._allowPatientLookup = value; } }
            /// <summary>
            /// ApproveUserAccount constructor
            /// </summary>
            public ApproveUserAccount()
                : base()
            {
                // ids start at -1.
                this.userId = -1;
                this.roleId = -1;
                this.groupId = -1;
                this.nationalProviderID = string.Empty;
                this.organizationName = string.Empty;
                // Assigns false, the same value default(bool) gave.
                this.makePowerUser = false;
                // Empty comment by default.
                this.comment = string.Empty;
            }
        }

        /// <summary>
        /// Rejection carries a user id and a comment only.
        /// </summary>
        public class RejectUserAccount : ClientDtoRequest
        {
            private int _userId = default(int);
            public int userId { get { return this._userId; } set { this._userId = value; } }
            private string _comment = default(string);
            public string comment { get { return this._comment; } set { this._comment = value; } }
            /// <summary>
            /// RejectUserAccount constructor
            /// </summary>
            public RejectUserAccount()
                : base()
            {
                // -1 user id and empty comment.
                this.userId = -1;
                this.comment = string.Empty;
            }
        }

        /// <summary>
        /// Same fields as RejectUserAccount in a separate type.
        /// </summary>
        public class DeleteUserAccount : ClientDtoRequest
        {
            private int _userId = default(int);
            public int userId { get { return this._userId; } set { this._userId = value; } }
            private string _comment = default(string);
            public string comment { get { return this._comment; } set { this._comment = value; } }
            /// <summary>
            /// DeleteUserAccount constructor
            /// </summary>
            public DeleteUserAccount()
                : base()
            {
                // Defaults mirror RejectUserAccount.
                this.userId = -1;
                this.comment = string.Empty;
            }
        }

        /// <summary>
        /// Password change carrying the address and two password entries as plain strings.
        /// </summary>
        public class ChangeUserPassword : ClientDtoRequest
        {
            private string _emailAddress = default(string);
            public string emailAddress { get { return this._emailAddress; } set { this._emailAddress = value; } }
            /// <summary>
            /// The new password, stored as given.
            /// </summary>
            private string _password = default(string);
            public string password { get { return this._password; } set { this._password = value; } }
            /// <summary>
            /// The second entry; this type does not compare it with password.
            /// </summary>
            private string _reenterPassword = default(string);
            public string reenterPassword { get { return this._reenterPassword; } set { this._reenterPassword = value; } }
            /// <summary>
            /// ChangeUserPassword constructor
            /// </summary>
            public ChangeUserPassword()
                : base()
            {
                // All three strings start empty.
                this.emailAddress = string.Empty;
                this.password = string.Empty;
                this.reenterPassword = string.Empty;
            }
        }

        /// <summary>
        /// Search over metadata values: one metadata id and several filter strings.
        /// </summary>
        public class FilterSearchListMetaDataValue : ClientDtoRequest
        {
            private int _metaDataId = default(int);
            public int metaDataId { get { return this._metaDataId; } set { this._metaDataId = value; } }
            /// <summary>
            /// Filter strings kept in insertion order; duplicates are allowed.
            /// </summary>
            private List<string> _filterValues = default(List<string>);
            public List<string> filterValues { get { return this._filterValues; } set { this._filterValues = value; } }
            /// <summary>
            /// FilterSearchListMetaDataValue constructor
            /// </summary>
            public FilterSearchListMetaDataValue()
                : base()
            {
                // -1 metadata id and an empty filter list by default.
                this.metaDataId = -1;
                this.filterValues = new List<string>();
            }
        }

        /// <summary>
        /// GetRoleDashBoards class
        /// </summary>
        public class GetRoleDashBoards : ClientDtoRequest
        {
            /// <summary>
            /// Role whose dashboards are requested.
            /// </summary>
            private int _roleId = default(int);
            public int roleId { get { return this._roleId; } set { this._roleId = value; } }
            /// <summary>
            /// GetRoleDashBoards constructor
            /// </summary>
            public GetRoleDashBoards()
                : base()
            {
                // -1 until the caller picks a role.
                this.roleId = -1;
            }
        }

        /// <summary>
        /// GetAuditData class
        /// </summary>
        public class GetAuditData : ClientDtoRequest
        {
            /// <summary>
            /// Start of the audit window as text; this type does no date parsing, so the format is
            /// whatever the caller supplies.
            /// </summary>
            private string _auditFrom = default(string);
            public string auditFrom { get { return this._auditFrom; } set { this._auditFrom = value; } }
            /// <summary>
            /// End of the audit window, also text.
            /// </summary>
            private string _auditTo = default(string);
            public string auditTo { get { return this._auditTo; } set { this._auditTo = value; } }
            /// <summary>
            /// User filter as an int; -1 by default.
            /// </summary>
            private int _auditUser = default(int);
            public int auditUser { get { return this._auditUser; } set { this._auditUser = value; } }
            /// <summary>
            /// Message filter text; empty by default.
            /// </summary>
            private string _auditMessage = default(string);
            public string auditMessage { get { return this._auditMessage; } set { this._auditMessage = value; } }
            /// <summary>
            /// Page number, starting at 1.
            /// </summary>
            private int _pageNumber = default(int);
            public int pageNumber { get { return this._pageNumber; } set { this._pageNumber = value; } }
            /// <summary>
            /// Page size, starting at 200 rather than the 10 used elsewhere.
            /// </summary>
            private int _pageSize = default(int);
            public int pageSize { get { return this._pageSize; } set { this._pageSize = value; } }
            /// <summary>
            /// GetAuditData constructor
            /// </summary>
            public GetAuditData()
                : base()
            {
                // Empty date strings mean a fresh instance has no window set.
                this.auditFrom = string.Empty;
                this.auditTo = string.Empty;
                this.auditUser = -1;
                this.auditMessage = string.Empty;
                this.pageNumber = 1;
                // For example, page 2 at this default size covers rows 201 to 400 in one-based
                // counting.
                this.pageSize = 200;
            }
        }

        /// <summary>
        /// GetReorderDashBoardVUs class
        /// </summary>
        public class GetReorderDashBoardVUs : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard whose visual units are listed for reordering.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// GetReorderDashBoardVUs constructor
            /// </summary>
            public GetReorderDashBoardVUs()
                : base()
            {
                // -1 until set.
                this.dashBoardId = -1;
            }
        }

        /// <summary>
        /// ReorderDashBoardVUs class
        /// </summary>
        public class ReorderDashBoardVUs : ClientDtoRequest
        {
            /// <summary>
            /// Dashboard whose visual units are reordered.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            /// <summary>
            /// New order as a list of visual unit ids; the list position is the order, and
            /// duplicates are not rejected here.
            /// </summary>
            private List<int> _visualUnitIds = default(List<int>);
            public List<int> visualUnitIds { get { return this._visualUnitIds; } set { this._visualUnitIds = value; } }
            /// <summary>
            /// ReorderDashBoardVUs constructor
            /// </summary>
            public ReorderDashBoardVUs()
            {
                this.dashBoardId = -1;
                // Empty id list by default.
                this.visualUnitIds = new List<int>();
            }
        }

        /// <summary>
        /// Drill-through default for a measure: visual unit id, drill parameters and set id.
        /// </summary>
        public class SetDrillThruSetDefaultForMeasure : ClientDtoRequest
        {
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            /// <summary>
            /// Drill parameters held as ClientDto.DrillThruDP; created empty below.
            /// </summary>
            private ClientDto.DrillThruDP _drillThruDP = default(ClientDto.DrillThruDP);
            public ClientDto.DrillThruDP drillThruDP { get { return this._drillThruDP; } set { this._drillThruDP = value; } }
            private int _drillThruSetId = default(int);
            public int drillThruSetId { get { return this._drillThruSetId; } set { this._drillThruSetId = value; } }
            /// <summary>
            /// SetDrillThruSetDefaultForMeasure constructor
            /// </summary>
            public SetDrillThruSetDefaultForMeasure()
            {
                // -1 visual unit id.
                this.visualUnitId = -1;
                // New DrillThruDP so the property is not null on a fresh instance.
                this.drillThruDP = new ClientDto.DrillThruDP();
                // -1 set id until the caller supplies one.
                this.drillThruSetId = -1;
            }
        }

        /// <summary>
        /// Uploaded files for one listener id.
        /// </summary>
        public class GetUploadedFiles : ClientDtoRequest
        {
            private int _listenerId = default(int);
            public int listenerId { get { return this._listenerId; } set { this._listenerId = value; } }
            /// <summary>
            /// GetUploadedFiles constructor
            /// </summary>
            public GetUploadedFiles()
            {
                // -1 until set; the constructor has no explicit base call, which changes nothing.
                this.listenerId = -1;
            }
        }

        /// <summary>
        /// Deletes one uploaded file, identified by listener and file id together.
        /// </summary>
        public class DeleteUploadedFile : ClientDtoRequest
        {
            private int _listenerId = default(int);
            public int listenerId { get { return this._listenerId; } set { this._listenerId = value; } }
            private int _uploadFileId = default(int);
            public int uploadFileId { get { return this._uploadFileId; } set { this._uploadFileId = value; } }
            /// <summary>
            /// DeleteUploadedFile constructor
            /// </summary>
            public DeleteUploadedFile()
            {
                // Both ids start at -1.
                this.listenerId = -1;
                this.uploadFileId = -1;
            }
        }

        /// <summary>
        /// SaveVUTarget class
        /// </summary>
        public class SaveVUTarget : ClientDtoRequest
        {
            /// <summary>
            /// Default target id; not assigned in the constructor, so it stays 0 rather than -1.
            /// </summary>
            private int _defaultTargetId = default(int);
            public int defaultTargetId { get { return this._defaultTargetId; } set { this._defaultTargetId = value; } }
            /// <summary>
            /// User target id; also left at 0 by the constructor.
            /// </summary>
            private int _userTargetId = default(int);
            public int userTargetId { get { return this._userTargetId; } set { this._userTargetId = value; } }
            /// <summary>
            /// Dashboard for the target; -1 after construction.
            /// </summary>
            private int _dashBoardId = default(int);
            public int dashBoardId { get { return this._dashBoardId; } set { this._dashBoardId = value; } }
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            private int _metaDataId = default(int);
            public int metaDataId { get { return this._metaDataId; } set { this._metaDataId = value; } }
            private string _aggregateFunction = default(string);
            public string aggregateFunction { get { return this._aggregateFunction; } set { this._aggregateFunction = value; } }
            /// <summary>
            /// Target type as an int; -1 by default.
            /// </summary>
            private int _targetType = default(int);
            public int targetType { get { return this._targetType; } set { this._targetType = value; } }
            /// <summary>
            /// Nullable target value; the constructor sets it to a number, so it is null only if a
            /// caller assigns null.
            /// </summary>
            private float? _targetValue = default(float?);
            public float? targetValue { get { return this._targetValue; } set { this._targetValue = value; } }
            /// <summary>
            /// SaveVUTarget constructor
            /// </summary>
            public SaveVUTarget()
                : base()
            {
                // Most ids start at -1, but defaultTargetId and userTargetId are not touched and
                // stay 0.
                this.dashBoardId = -1;
                this.visualUnitId = -1;
                this.metaDataId = -1;
                this.aggregateFunction = string.Empty;
                this.targetType = -1;
                // The int literal -1 converts implicitly to float?, so targetValue starts at -1.0,
                // not null.
                this.targetValue = -1;
            }
        }

        /// <summary>
        /// ChangeVUDefaults class
        /// </summary>
        public class ChangeVUDefaults : ClientDtoRequest
        {
            /// <summary>
            /// Visual unit whose defaults change.
            /// </summary>
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            /// <summary>
            /// Viewer type as an int; unlike the run and save requests, it starts at -1 rather than
            /// the Table member.
            /// </summary>
            private int _viewerType = default(int);
            public int viewerType { get { return this._viewerType; } set { this._viewerType = value; } }
            /// <summary>
            /// ChangeVUDefaults constructor
            /// </summary>
            public ChangeVUDefaults()
                : base()
            {
                this.visualUnitId = -1;
                // -1 viewer type on a fresh instance.
                this.viewerType = -1;
            }
        }

        //*** Email Notifications ***//
        /// <summary>
        /// ChangeSettingsEmailNotifications class
        /// </summary>
        public class ChangeSettingsEmailNotifications : ClientDtoRequest
        {
            /// <summary>
            /// Four independent email switches, each a bool.
            /// </summary>
            private bool _emailSummaryReport = default(bool);
            public bool emailSummaryReport { get { return this._emailSummaryReport; } set { this._emailSummaryReport = value; } }
            private bool _emailNewNotes = default(bool);
            public bool emailNewNotes { get { return this._emailNewNotes; } set { this._emailNewNotes = value; } }
            /// <summary>
            /// Switch for new dictionary values; false by default.
            /// </summary>
            private bool _emailNewDictValues = default(bool);
            public bool emailNewDictValues { get { return this._emailNewDictValues; } set { this._emailNewDictValues = value; } }
            private bool _emailListenerActivity = default(bool);
            public bool emailListenerActivity { get { return this._emailListenerActivity; } set { this._emailListenerActivity = value; } }
            /// <summary>
            /// ChangeSettingsEmailNotifications constructor
            /// </summary>
            public ChangeSettingsEmailNotifications()
                : base()
            {
                // All four start false explicitly, matching default(bool).
                this.emailSummaryReport = false;
                this.emailNewNotes = false;
                this.emailNewDictValues = false;
                this.emailListenerActivity = false;
            }
        }

        /// <summary>
        /// ToggleVUInEmailNotifications class
        /// </summary>
        public class ToggleVUInEmailNotifications : ClientDtoRequest
        {
            /// <summary>
            /// Visual unit to toggle in email notifications.
            /// </summary>
            private int _visualUnitId = default(int);
            public int visualUnitId { get { return this._visualUnitId; } set { this._visualUnitId = value; } }
            /// <summary>
            /// Toggle held as an int, not a bool.
            /// </summary>
            private int _toggle = default(int);
            public int toggle { get { return this._toggle; } set { this._toggle = value; } }
            /// <summary>
            /// ToggleVUInEmailNotifications constructor
            /// </summary>
            public ToggleVUInEmailNotifications()
                : base()
            {
                this.visualUnitId = -1;
                // -1 is outside the on and off states a bool would give, so a fresh instance has
                // no toggle choice.
                this.toggle = -1;
            }
        }
    }
}
