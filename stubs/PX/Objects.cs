// Stand-in for the ERP host framework (PX.* namespaces), written from the package's calls:
// the host's tables and screens that the package reads and drives, doing only what it reads back.
// Not the host's code: no release, posting or validation beyond what is written here.
using System;
using System.Linq;
using PX.Data;
using PX.Data.BQL;

namespace PX.Common
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PXLocalizableAttribute : Attribute
    {
        public PXLocalizableAttribute() { }
        public PXLocalizableAttribute(string prefix) { }
    }

    public static class PXTimeZoneInfo
    {
        /// <summary>
        /// Gives the server's local clock, while the host gives the current time in the user's time
        /// zone.
        /// </summary>
        public static DateTime Now => DateTime.Now;
    }
}

namespace PX.SM
{
    public enum FileExistsAction { ThrowException, CreateVersion }

    public class FileInfo
    {
        public FileInfo(string name, string comment, byte[] data) { Name = name; BinData = data; }
        public Guid? UID { get; set; }
        public string Name { get; }
        public byte[] BinData { get; }
    }

    public class UploadFile : IBqlTable
    {
        [PXDBGuid(IsKey = true)] public virtual Guid? FileID { get; set; }
        public virtual string Name { get; set; }
        public virtual byte[] Data { get; set; }
    }

    public class NoteDoc : IBqlTable
    {
        [PXDBGuid(IsKey = true)] public virtual Guid? NoteID { get; set; }
        [PXDBGuid(IsKey = true)] public virtual Guid? FileID { get; set; }
    }

    public class PXDBGuidAttribute : PXDBFieldAttribute { }

    /// <summary>Keeps files in the store.</summary>
    public class UploadFileMaintenance : PXGraph<UploadFileMaintenance>
    {
        public bool SaveFile(FileInfo file) => SaveFile(file, FileExistsAction.CreateVersion);

        /// <summary>
        /// The mode is ignored here: every call adds a new row and returns true, while the host,
        /// given ThrowException, fails when a file of that name already exists.
        /// </summary>
        public bool SaveFile(FileInfo file, FileExistsAction mode)
        {
            file.UID = file.UID ?? Guid.NewGuid();
            PXDatabase.Insert(typeof(UploadFile), new System.Collections.Generic.Dictionary<string, object> { { "FileID", file.UID }, { "Name", file.Name }, { "Data", file.BinData } });
            return true;
        }

        public FileInfo GetFile(Guid fileID)
        {
            var r = PXDatabase.Rows(typeof(UploadFile)).FirstOrDefault(x => Equals(x.Values["FileID"], fileID));
            return r == null ? null : new FileInfo((string)r.Values["Name"], null, (byte[])r.Values["Data"]) { UID = fileID };
        }
    }
}

namespace PX.Objects.CS
{
    public class Numbering : IBqlTable
    {
        [PXDBString(10, IsKey = true)] public virtual string NumberingID { get; set; }
        public abstract class numberingID : BqlString.Field<numberingID> { }
        /// <summary>The last number given; the next one adds one to its trailing digits.</summary>
        public virtual string LastNbr { get; set; }
        public abstract class lastNbr : BqlString.Field<lastNbr> { }
    }

    /// <summary>
    /// A document number: a temporary "&lt;NEW..&gt;" key on insert, the next number on save, from the numbering
    /// that the setup field names (or the host's own sequence when no setup field is given).
    /// </summary>
    public class AutoNumberAttribute : PXEventSubscriberAttribute
    {
        readonly Type setupField;
        public AutoNumberAttribute() { }
        /// <summary>
        /// The date field is ignored here, while the host uses it to pick the numbering row valid
        /// on the document's date.
        /// </summary>
        public AutoNumberAttribute(Type setupField, Type dateField) { this.setupField = setupField; }

        /// <summary>
        /// Keeps the width of the trailing digits and grows past it: "AP0099" gives "AP0100", "999"
        /// gives "1000", and a null last number gives "000001". The host's end number and its check
        /// on it are not applied.
        /// </summary>
        internal string NextNumber(PXGraph graph, Type table)
        {
            if (setupField == null) return PXDatabase.Next(table.FullName + "#").ToString("D6");
            var id = BqlQuery.FieldValue(setupField, graph.SetupRow(setupField.DeclaringType)) as string;
            Numbering numbering = PXSelect<Numbering, Where<Numbering.numberingID, Equal<Required<Numbering.numberingID>>>>.Select(new PXGraph(), id);
            if (numbering == null) throw new PXException("Cannot generate the next number: numbering sequence '" + id + "' was not found.");
            var last = numbering.LastNbr ?? "000000";
            var digits = new string(last.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray());
            var next = last.Substring(0, last.Length - digits.Length) + (long.Parse("0" + digits) + 1).ToString(new string('0', Math.Max(digits.Length, 1)));
            PXDatabase.Update<Numbering>(new PXDataFieldAssign<Numbering.lastNbr>(PXDbType.NVarChar, next), new PXDataFieldRestrict<Numbering.numberingID>(PXDbType.NVarChar, id));
            return next;
        }
    }

    public class Terms : IBqlTable
    {
        [PXDBString(10, IsKey = true)] public virtual string TermsID { get; set; }
        public abstract class termsID : BqlString.Field<termsID> { }
        public virtual short? DayDisc { get; set; }
        public virtual decimal? DiscPercent { get; set; }

        public static class PK
        {
            public static Terms Find(PXGraph graph, string termsID) => PXSelect<Terms, Where<termsID, Equal<Required<termsID>>>>.Select(graph, termsID);
        }
    }
}

namespace PX.Objects.GL
{
    public class Branch : IBqlTable
    {
        [PXDBIdentity(IsKey = true)] public virtual int? BranchID { get; set; }
        public virtual string BranchCD { get; set; }
        public abstract class branchCD : BqlString.Field<branchCD> { }
    }

    public class Account : IBqlTable
    {
        [PXDBIdentity(IsKey = true)] public virtual int? AccountID { get; set; }
        public abstract class accountID : BqlInt.Field<accountID> { }
        public virtual string AccountCD { get; set; }
        public abstract class accountCD : BqlString.Field<accountCD> { }
        public virtual bool? Active { get; set; }
        public abstract class active : BqlBool.Field<active> { }
        public virtual string Description { get; set; }
        public abstract class description : BqlString.Field<description> { }
        public virtual int? AccountGroupID { get; set; }
    }

    public class Sub : IBqlTable
    {
        [PXDBIdentity(IsKey = true)] public virtual int? SubID { get; set; }
        public abstract class subID : BqlInt.Field<subID> { }
        public virtual string SubCD { get; set; }
        public abstract class subCD : BqlString.Field<subCD> { }
        public virtual bool? Active { get; set; }
        public abstract class active : BqlBool.Field<active> { }
        public virtual string Description { get; set; }
        public abstract class description : BqlString.Field<description> { }
    }

    public class AccountAttribute : PXDBFieldAttribute
    {
        public AccountAttribute(Type branchID, Type search) { }
        public string DisplayName { get; set; }
        public Type DescriptionField { get; set; }
        public PXUIVisibility Visibility { get; set; }
    }

    public class SubAccountAttribute : PXDBFieldAttribute
    {
        public SubAccountAttribute(Type account, Type search, bool checkUser) { }
        public string DisplayName { get; set; }
        public Type DescriptionField { get; set; }
        public PXUIVisibility Visibility { get; set; }
    }

    public class Batch : IBqlTable
    {
        [PXDBString(2, IsKey = true)] [PXDefault("GL")] public virtual string Module { get; set; }
        public abstract class module : BqlString.Field<module> { }
        [PXDBString(15, IsKey = true)] [CS.AutoNumber] public virtual string BatchNbr { get; set; }
        public abstract class batchNbr : BqlString.Field<batchNbr> { }
        public virtual string Description { get; set; }
        public virtual string Status { get; set; }
    }

    public class GLTran : IBqlTable
    {
        [PXDBString(2, IsKey = true)] [PXDBDefault(typeof(Batch.module))] public virtual string Module { get; set; }
        public abstract class module : BqlString.Field<module> { }
        [PXDBString(15, IsKey = true)] [PXDBDefault(typeof(Batch.batchNbr))] public virtual string BatchNbr { get; set; }
        public abstract class batchNbr : BqlString.Field<batchNbr> { }
        [PXDBInt(IsKey = true)] [PXLineNbr(typeof(Batch))] public virtual int? LineNbr { get; set; }
        public virtual string TranDesc { get; set; }
        public virtual decimal? CuryDebitAmt { get; set; }
        public virtual decimal? CuryCreditAmt { get; set; }
        public virtual string RefNbr { get; set; }
        public virtual int? AccountID { get; set; }
        public virtual int? SubID { get; set; }
        public virtual int? ProjectID { get; set; }
        public virtual int? TaskID { get; set; }
        public virtual decimal? Qty { get; set; }
    }

    public class JournalEntry : PXGraph<JournalEntry, Batch>
    {
        public PXSelect<Batch> BatchModule;
        public PXSelect<GLTran, Where<GLTran.module, Equal<Current<Batch.module>>, And<GLTran.batchNbr, Equal<Current<Batch.batchNbr>>>>> GLTranModuleBatNbr;
        public JournalEntry() { BatchModule.FirstRowIsCurrent = false; }
    }
}

namespace PX.Objects.CT
{
    public class Contract : IBqlTable
    {
        [PXDBIdentity(IsKey = true)] public virtual int? ContractID { get; set; }
        public virtual string ContractCD { get; set; }
        public abstract class contractCD : BqlString.Field<contractCD> { }
    }
}

namespace PX.Objects.PM
{
    public class PMTask : IBqlTable
    {
        [PXDBIdentity(IsKey = true)] public virtual int? TaskID { get; set; }
        public virtual int? ProjectID { get; set; }
        public abstract class projectID : BqlInt.Field<projectID> { }
        public virtual string TaskCD { get; set; }
        public abstract class taskCD : BqlString.Field<taskCD> { }
    }
}

namespace PX.Objects.CA
{
    public class PaymentMethod : IBqlTable
    {
        [PXDBString(10, IsKey = true)] public virtual string PaymentMethodID { get; set; }
        public abstract class paymentMethodID : BqlString.Field<paymentMethodID> { }
        public abstract class useForAP : BqlBool.Field<useForAP> { }
        public abstract class isActive : BqlBool.Field<isActive> { }
        public abstract class descr : BqlString.Field<descr> { }
    }
}

namespace PX.Objects.EP
{
    public class EPEmployeeClass : IBqlTable
    {
        public abstract class vendorClassID : BqlString.Field<vendorClassID> { }
    }
}

namespace PX.Objects.CR
{
    public class BAccount : IBqlTable
    {
        [PXDBIdentity(IsKey = true)] public virtual int? BAccountID { get; set; }
        public abstract class bAccountID : BqlInt.Field<bAccountID> { }
        public virtual string AcctCD { get; set; }
        public abstract class acctCD : BqlString.Field<acctCD> { }
        public virtual string AcctName { get; set; }
        public virtual string CuryID { get; set; }
        public virtual int? PrimaryContactID { get; set; }
        [PXDBLastModifiedDateTime] public virtual DateTime? LastModifiedDateTime { get; set; }
        public abstract class lastModifiedDateTime : BqlDateTime.Field<lastModifiedDateTime> { }
    }

    public class Address : IBqlTable
    {
        [PXDBIdentity(IsKey = true)] public virtual int? AddressID { get; set; }
        public virtual int? BAccountID { get; set; }
        public abstract class bAccountID : BqlInt.Field<bAccountID> { }
        public virtual string AddressLine1 { get; set; }
        public virtual string AddressLine2 { get; set; }
        public virtual string City { get; set; }
        public virtual string State { get; set; }
        public virtual string PostalCode { get; set; }
        public virtual string CountryID { get; set; }
    }

    public class Contact : IBqlTable
    {
        [PXDBIdentity(IsKey = true)] public virtual int? ContactID { get; set; }
        public abstract class contactID : BqlInt.Field<contactID> { }
        public virtual string EMail { get; set; }
        public virtual string FirstName { get; set; }
        public virtual string LastName { get; set; }
        public virtual string Phone1 { get; set; }

        public static class PK
        {
            public static Contact Find(PXGraph graph, int? contactID) => PXSelect<Contact, Where<contactID, Equal<Required<contactID>>>>.Select(graph, contactID);
        }
    }

    public class Location : Standalone.Location
    {
        public virtual string PaymentMethodID { get; set; }
        public virtual string TaxRegistrationID { get; set; }
        public virtual string VShipTermsID { get; set; }

        public static class PK
        {
            public static Location Find(PXGraph graph, int? bAccountID, int? locationID) =>
                PXSelect<Location, Where<bAccountID, Equal<Required<bAccountID>>, And<locationID, Equal<Required<locationID>>>>>.Select(graph, bAccountID, locationID);
        }
    }
}

namespace PX.Objects.CR.Standalone
{
    public class Location : IBqlTable
    {
        [PXDBIdentity(IsKey = true)] public virtual int? LocationID { get; set; }
        public abstract class locationID : BqlInt.Field<locationID> { }
        public virtual int? BAccountID { get; set; }
        public abstract class bAccountID : BqlInt.Field<bAccountID> { }
    }
}

namespace PX.Objects.AR
{
    public class CustomerMaint : PXGraph<CustomerMaint> { }
}

namespace PX.Objects.AP
{
    public class Vendor : CR.BAccount
    {
        public virtual string VStatus { get; set; }
        public abstract class vStatus : BqlString.Field<vStatus> { }
        public virtual string VendorClassID { get; set; }
        public abstract class vendorClassID : BqlString.Field<vendorClassID> { }
        public virtual string TermsID { get; set; }
    }

    public class VendorR : Vendor { }

    public static class VendorStatus
    {
        public const string Active = "A";
        public const string Inactive = "I";
        public sealed class active : BqlString.Constant<active> { public active() : base(Active) { } }
    }

    public class VendorClass : IBqlTable
    {
        public abstract class vendorClassID : BqlString.Field<vendorClassID> { }
    }

    public static class APDocType
    {
        public const string Invoice = "INV";
        public const string Check = "CHK";
        public const string QuickCheck = "QCK";
    }

    public static class APDocStatus
    {
        public const string Hold = "H";
        public const string Balanced = "B";
        public const string Open = "N";
        public const string Closed = "C";
    }

    public class APRegister : IBqlTable
    {
        [PXDBString(3, IsKey = true)] public virtual string DocType { get; set; }
        public abstract class docType : BqlString.Field<docType> { }
        [PXDBString(15, IsKey = true)] [CS.AutoNumber] public virtual string RefNbr { get; set; }
        public abstract class refNbr : BqlString.Field<refNbr> { }
        public virtual string DocDesc { get; set; }
        public virtual int? VendorID { get; set; }
        public virtual int? BranchID { get; set; }
        public virtual DateTime? DocDate { get; set; }
        public virtual string FinPeriodID { get; set; }
        public virtual decimal? CuryOrigDocAmt { get; set; }
        public virtual string Status { get; set; }
        public virtual bool? Hold { get; set; }
    }

    public class APInvoice : APRegister
    {
        public APInvoice() { DocType = APDocType.Invoice; }
        public virtual string InvoiceNbr { get; set; }
        public virtual string PayTypeID { get; set; }
    }

    public class APPayment : APRegister
    {
        public APPayment() { DocType = APDocType.Check; }
        public virtual string PaymentMethodID { get; set; }
        public virtual DateTime? AdjDate { get; set; }
        public virtual string ExtRefNbr { get; set; }
    }

    public class APQuickCheck : APRegister
    {
        public APQuickCheck() { DocType = APDocType.QuickCheck; }
        public virtual string PaymentMethodID { get; set; }
        public virtual string ExtRefNbr { get; set; }
        public virtual bool? PrintCheck { get; set; }
    }

    public class APTran : IBqlTable
    {
        [PXDBString(3, IsKey = true)] [PXDBDefault(typeof(APRegister.docType))] public virtual string TranType { get; set; }
        public abstract class tranType : BqlString.Field<tranType> { }
        [PXDBString(15, IsKey = true)] [PXDBDefault(typeof(APRegister.refNbr))] public virtual string RefNbr { get; set; }
        public abstract class refNbr : BqlString.Field<refNbr> { }
        [PXDBInt(IsKey = true)] [PXLineNbr(typeof(APRegister))] public virtual int? LineNbr { get; set; }
        public virtual string TranDesc { get; set; }
        public virtual decimal? Qty { get; set; }
        public virtual decimal? CuryUnitCost { get; set; }
        public virtual decimal? CuryLineAmt { get; set; }
        public virtual int? AccountID { get; set; }
        public virtual int? SubID { get; set; }
        public virtual int? ProjectID { get; set; }
        public virtual int? TaskID { get; set; }
    }

    public class APAdjust : IBqlTable
    {
        [PXDBString(3, IsKey = true)] [PXDBDefault(typeof(APRegister.docType))] public virtual string AdjgDocType { get; set; }
        public abstract class adjgDocType : BqlString.Field<adjgDocType> { }
        [PXDBString(15, IsKey = true)] [PXDBDefault(typeof(APRegister.refNbr))] public virtual string AdjgRefNbr { get; set; }
        public abstract class adjgRefNbr : BqlString.Field<adjgRefNbr> { }
        [PXDBString(3, IsKey = true)] public virtual string AdjdDocType { get; set; }
        [PXDBString(15, IsKey = true)] public virtual string AdjdRefNbr { get; set; }
        public virtual decimal? CuryAdjgAmt { get; set; }
    }

    public class APSetup : IBqlTable
    {
        public virtual bool? RequireControlTotal { get; set; }
    }

    public class APInvoiceEntry : PXGraph<APInvoiceEntry, APInvoice>
    {
        public PXSelect<APInvoice> Document;
        public PXSelect<APTran, Where<APTran.tranType, Equal<Current<APInvoice.docType>>, And<APTran.refNbr, Equal<Current<APInvoice.refNbr>>>>> Transactions;
        public PXSetup<APSetup> apsetup;
        public APInvoiceEntry() { Document.FirstRowIsCurrent = false; }

        /// <summary>The financial period follows the document date (yyyyMM) when the document is made and when its date changes.</summary>
        protected virtual void _(Events.RowInserted<APInvoice> e) => e.Row.FinPeriodID = e.Row.DocDate?.ToString("yyyyMM") ?? e.Row.FinPeriodID;
        /// <summary>
        /// Both handlers take the calendar month of the date as the period, while the host looks
        /// the date up in its financial calendar, whose periods need not be calendar months.
        /// </summary>
        protected virtual void _(Events.RowUpdated<APInvoice> e)
        {
            if (e.Row.DocDate != e.OldRow.DocDate) e.Row.FinPeriodID = e.Row.DocDate?.ToString("yyyyMM");
        }
    }

    public class APPaymentEntry : PXGraph<APPaymentEntry, APPayment>
    {
        public PXSelect<APPayment> Document;
        public PXSelect<APAdjust, Where<APAdjust.adjgDocType, Equal<Current<APPayment.docType>>, And<APAdjust.adjgRefNbr, Equal<Current<APPayment.refNbr>>>>> Adjustments;
        public APPaymentEntry() { Document.FirstRowIsCurrent = false; }
    }

    public class APQuickCheckEntry : PXGraph<APQuickCheckEntry, APQuickCheck>
    {
        public PXSelect<APQuickCheck> Document;
        public PXSelect<APTran, Where<APTran.tranType, Equal<Current<APQuickCheck.docType>>, And<APTran.refNbr, Equal<Current<APQuickCheck.refNbr>>>>> Transactions;
        public APQuickCheckEntry() { Document.FirstRowIsCurrent = false; }
    }

    public class VendorMaint : PXGraph<VendorMaint, VendorR>
    {
        public PXSelect<VendorR> BAccount;

        public class DefContactAddressExt : PXGraphExtension<VendorMaint>
        {
            public PXSelect<CR.Address, Where<CR.Address.bAccountID, Equal<Current<CR.BAccount.bAccountID>>>> DefAddress;
        }

        public class DefLocationExt : PXGraphExtension<VendorMaint>
        {
            public PXSelect<CR.Standalone.Location, Where<CR.Standalone.Location.bAccountID, Equal<Current<CR.BAccount.bAccountID>>>> DefLocation;
        }
    }
}
