using System.Collections.Generic;


namespace SynoLio
{
    /// <summary>
    /// The base class for VModelErrors, describes an abstract error which will be stored in the error list, and shown in the error list window. 
    /// What constitutes an error is orthogonal to what constitutes it being shown/serialized/etc.
    /// </summary>
    public abstract class VModelError
    {
        /// <summary>
        /// Fixed at construction.
        /// </summary>
        public VErrorStatus Severity { get; private set; }

        public VModelError(VErrorStatus severity)
        {
            Severity = severity;
        }

        /// <summary>
        /// This abstract property should return a string which describes where the error is that can be double-clicked - EX: (C3) A1
        /// </summary>
        /// <returns></returns>
        abstract public string SourceDescription { get; }

        /// <summary>
        /// This abstract property should return a string which describes the error - EX: object reference not set to an instance of...
        /// </summary>
        /// <returns></returns>
        abstract public string ErrorDescription { get; }

        public override string ToString()
        {
            // Severity name and a colon, then the description in double quotes.
            return string.Format("{0}: \"{1}\"", Severity, ErrorDescription);
        }
    }


    /// <summary>
    /// The combination of the error name and Source Description we see in the runtime errors window.   
    /// The sourceObj stored in the error is not serialized, so doesn't play well when you save/load.  
    /// When you load the model, double clicking the error does nothing since no reference exists. 
    /// To handle this, there are two constructors, where you either pass it the object, or
    /// pass in the fullname.  Fullname is serialized.
    /// </summary>
    public class VModelRuntimeError : VModelError
    {
        /// <summary>
        /// _sourceDescription stays null on this path, so SourceDescription reads just "Runtime ".
        /// </summary>
        public VModelRuntimeError(VErrorStatus severity, string errorMessage, object sourceObj) : base(severity)
        {
            _errorDescription = errorMessage;
            SourceObject = sourceObj;
        }

        /// <summary>
        /// For when only the full name is at hand. It becomes both SourceObject and the text after
        /// "Runtime ".
        /// </summary>
        public VModelRuntimeError(VErrorStatus severity, string errorMessage, string fullName) : base(severity)
        {
            _errorDescription = errorMessage;
            SourceObject = fullName;
            this._sourceDescription = fullName;
        }

        public override string SourceDescription
        {
            get { return "Runtime " + _sourceDescription; }
        }

        private string _sourceDescription;

        public override string ErrorDescription
        {
            get { return _errorDescription; }
        }

        public object SourceObject { get; private set; }

        private string _errorDescription;

    }

    /// <summary>
    /// Count follows Add alone. Items added straight to ErrorsOrWarnings are not counted.
    /// </summary>
    public class VModelRunTimeErrorCollection
    {
        public int Count { get; private set; }

        public List<VModelRuntimeError> ErrorsOrWarnings = new List<VModelRuntimeError>();
        public bool Add(VModelRuntimeError vError)
        {
            ErrorsOrWarnings.Add(vError);
            this.Count++;
            // Always true, and the list accepts duplicates.
            return true;
        }


    }
}
