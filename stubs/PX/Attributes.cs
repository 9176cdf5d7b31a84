// Stand-in for the ERP host framework (PX.* namespaces), written from the package's calls:
// the attributes the package puts on DACs, views and actions. Not the host's code.
using System;
using System.Linq;

namespace PX.Data
{
    /// <summary>Marks an attribute whose field has no database column.</summary>
    internal interface IUnboundField { }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class PXEventSubscriberAttribute : Attribute
    {
        public virtual bool IsKey { get; set; }
    }

    public class PXDBFieldAttribute : PXEventSubscriberAttribute { }

    public class PXDBStringAttribute : PXDBFieldAttribute
    {
        public PXDBStringAttribute() { }
        public PXDBStringAttribute(int length) { }
        public bool IsUnicode { get; set; }
        public bool IsFixed { get; set; }
        public string InputMask { get; set; }
    }

    public class PXStringAttribute : PXEventSubscriberAttribute, IUnboundField
    {
        public PXStringAttribute() { }
        public PXStringAttribute(int length) { }
        public bool IsUnicode { get; set; }
        public string InputMask { get; set; }
    }

    public class PXDBIntAttribute : PXDBFieldAttribute { }
    public class PXDBBoolAttribute : PXDBFieldAttribute { }
    public class PXBoolAttribute : PXEventSubscriberAttribute, IUnboundField { }
    public class PXDBDateAttribute : PXDBFieldAttribute { }
    public class PXDBIdentityAttribute : PXDBFieldAttribute { }
    public class PXNoteAttribute : PXDBFieldAttribute
    {
        /// <summary>Links files to the row's note.</summary>
        public static void SetFileNotes(PXCache cache, object data, params Guid[] fileIDs)
        {
            var note = cache.Info.Fields.First(f => f.Attr<PXNoteAttribute>() != null);
            if (cache.Info.Get(data, note) == null)
            {
                cache.Info.Set(data, note, Guid.NewGuid());
                cache.Update(data);
            }
            foreach (var id in fileIDs)
                PXDatabase.Insert(typeof(PX.SM.NoteDoc), new System.Collections.Generic.Dictionary<string, object> { { "NoteID", cache.Info.Get(data, note) }, { "FileID", id } });
        }

        public static Guid[] GetFileNotes(PXCache cache, object data)
        {
            var note = cache.Info.Get(data, cache.Info.Fields.First(f => f.Attr<PXNoteAttribute>() != null));
            return PXDatabase.Rows(typeof(PX.SM.NoteDoc)).Where(r => Equals(r.Values["NoteID"], note)).Select(r => (Guid)r.Values["FileID"]).ToArray();
        }
    }

    public class PXDBCreatedDateTimeAttribute : PXDBFieldAttribute { }
    public class PXDBCreatedByIDAttribute : PXDBFieldAttribute { }
    public class PXDBCreatedByScreenIDAttribute : PXDBFieldAttribute { }
    public class PXDBLastModifiedDateTimeAttribute : PXDBFieldAttribute { }
    public class PXDBLastModifiedByIDAttribute : PXDBFieldAttribute { }
    public class PXDBLastModifiedByScreenIDAttribute : PXDBFieldAttribute { }
    public class PXDBTimestampAttribute : PXDBFieldAttribute { }

    /// <summary>An encrypted column; the stand-in keeps values as they are, so there is nothing to decrypt.</summary>
    public class PXDBCryptStringAttribute : PXDBStringAttribute
    {
        public PXDBCryptStringAttribute(int length) : base(length) { }
        public static void SetDecrypted<Field>(PXCache cache, object data, bool isDecrypted) where Field : IBqlField { }
    }

    public class PXRSACryptStringAttribute : PXDBCryptStringAttribute
    {
        public PXRSACryptStringAttribute(int length) : base(length) { }
    }

    public enum PXUIVisibility { Undefined, Invisible, Visible, SelectorVisible, Dynamic, Service }
    public enum PXCacheRights { Denied, Select, Update, Insert, Delete }
    public enum PXPersistingCheck { Null, NullOrBlank, Nothing }
    public enum PXSpecialButtonType { Default, Refresh, Save, Cancel }

    public class PXUIFieldAttribute : PXEventSubscriberAttribute
    {
        public string DisplayName { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public PXUIVisibility Visibility { get; set; }
        public PXCacheRights MapEnableRights { get; set; }
        public PXCacheRights MapViewRights { get; set; }

        /// <summary>
        /// The data argument is ignored, so this stub changes the field for every row of the cache;
        /// Acumatica changes only the given row, and all rows only when data is null.
        /// </summary>
        public static void SetEnabled<Field>(PXCache cache, object data, bool isEnabled) where Field : IBqlField =>
            cache.State(BqlQuery.PropertyName(typeof(Field))).Enabled = isEnabled;

        public static void SetVisible<Field>(PXCache cache, object data, bool isVisible) where Field : IBqlField =>
            cache.State(BqlQuery.PropertyName(typeof(Field))).Visible = isVisible;
    }

    public class PXDefaultAttribute : PXEventSubscriberAttribute
    {
        internal readonly object Constant;
        internal readonly Type SourceType;
        public PXDefaultAttribute() { }
        public PXDefaultAttribute(object converter) { Constant = converter; }
        public PXDefaultAttribute(Type sourceType) { SourceType = sourceType; }
        public PXPersistingCheck PersistingCheck { get; set; }
    }

    public class PXDBDefaultAttribute : PXEventSubscriberAttribute
    {
        internal readonly Type SourceType;
        public PXDBDefaultAttribute(Type sourceType) { SourceType = sourceType; }
    }

    public class PXParentAttribute : PXEventSubscriberAttribute { public PXParentAttribute(Type selectParent) { } }
    public class PXLineNbrAttribute : PXEventSubscriberAttribute { public PXLineNbrAttribute(Type sourceType) { } }

    /// <summary>
    /// This stub checks nothing, while Acumatica's selector rejects a value its query does not
    /// find.
    /// </summary>
    public class PXSelectorAttribute : PXEventSubscriberAttribute
    {
        public PXSelectorAttribute(Type type) { }
        public PXSelectorAttribute(Type type, params Type[] fieldList) { }
        public Type DescriptionField { get; set; }
        public bool CacheGlobal { get; set; }
    }

    public class PXStringListAttribute : PXEventSubscriberAttribute
    {
        public PXStringListAttribute(string[] allowedValues, string[] allowedLabels) { }
    }

    public class PXCacheNameAttribute : Attribute { public PXCacheNameAttribute(string name) { } }
    public class PXHiddenAttribute : Attribute { }
    public class PXVirtualDACAttribute : Attribute { }
    public class PXImportAttribute : Attribute { public PXImportAttribute(Type primaryTable) { } }
    public class InjectDependencyAttribute : Attribute { }

    public class PXButtonAttribute : PXEventSubscriberAttribute
    {
        public string Tooltip { get; set; }
        public PXSpecialButtonType OnClosingPopup { get; set; }
    }
}
