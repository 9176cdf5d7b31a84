/*
 * Defines fixed code lists for fields. Each class is a PXStringListAttribute whose constructor
 * passes the stored codes and their display labels as two arrays matched by position, so both
 * arrays must keep the same length and order. Each code also has a nested BQL constant class that
 * wraps the same string, so it can be used inside query conditions such as
 * Equal<CWCCImportStatus.error>. Changing a code string changes what is written and compared, so
 * rows saved with the old code no longer match any list entry.
 */
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;
using PX.SM;

namespace bridaZo
{
    /// <summary>
    /// Names the kind of object a log entry is about; codes and labels are the same strings, so the
    /// screen shows the raw codes such as VENDSYNCH.
    /// </summary>
    public class CWCCSynchObjectForLog : PXStringListAttribute
    {
        public const string Expense = "EXPENSE";
		public const string APBill = "APBILL";
		public const string Check = "CHECK";
        public const string Vend = "VENDSYNCH";

        public CWCCSynchObjectForLog()
            : base(
			new[] 
                {
                    Expense, 
					APBill,
					Check,
					Vend
                },
new[] {
					Expense, 
					APBill,
					Check,
					Vend
                }
)
        {
		}

        /// <summary>
        /// Each constant class passes itself as the type argument, the pattern BqlString.Constant
        /// needs so the class can stand as a BQL operand.
        /// </summary>
        public class expense : PX.Data.BQL.BqlString.Constant<CWCCSynchObjectForLog.expense>
        {
            public expense()
                : base(Expense)
            {
            }
        }
        public class aPBill : PX.Data.BQL.BqlString.Constant<CWCCSynchObjectForLog.aPBill>
        {
            public aPBill()
                : base(APBill)
            {
            }
        }
        public class check : PX.Data.BQL.BqlString.Constant<CWCCSynchObjectForLog.check>
        {
            public check()
                : base(Check)
            {
            }
        }
        public class vend : PX.Data.BQL.BqlString.Constant<CWCCSynchObjectForLog.vend>
        {
            public vend()
                : base(Vend)
            {
            }
        }
    }
    /// <summary>
    /// Codes are short letters while labels are words. The bill screen compares Status against
    /// these constants: an Error line shows its log message, and Reprocess moves Error lines to
    /// Updated.
    /// </summary>
    public class CWCCImportStatus : PXStringListAttribute
    {
        public const string NotProcessed = "NP";
		public const string Processed = "P";
        public const string Error = "E";
        /// <summary>
        /// Updated is stored as F, not U, so stored data and raw queries must use F.
        /// </summary>
        public const string Updated = "F";

        public CWCCImportStatus()
            : base(
			new[] 
                {
                    NotProcessed, 
					Processed,
                    Error,
					Updated
                },
new[] {
					"Not Processed", 
					"Processed",
                    "Error",
					"Updated"
                }
)
        {
		}

        /// <summary>
        /// These four constants wrap the same codes for BQL, so a condition such as
        /// Equal&lt;CWCCImportStatus.processed&gt; compares against P.
        /// </summary>
        public class notProcessed : PX.Data.BQL.BqlString.Constant<CWCCImportStatus.notProcessed>
        {
            public notProcessed()
                : base(NotProcessed)
            {
            }
        }
        public class processed : PX.Data.BQL.BqlString.Constant<CWCCImportStatus.processed>
        {
            public processed()
                : base(Processed)
            {
            }
        }
        public class error : PX.Data.BQL.BqlString.Constant<CWCCImportStatus.error>
        {
            public error()
                : base(Error)
            {
            }
        }

        public class updated : PX.Data.BQL.BqlString.Constant<CWCCImportStatus.updated>

        {
            public updated()
                : base(Updated)
            {
            }
        }
    }

    /// <summary>
    /// Codes here are mixed case (Off), while CWCCInvoiceTarget and CWCCDerivePeriodFrom use OFF,
    /// so under ordinal C# comparison an Off code from one list does not equal another list's.
    /// </summary>
    public class CWCCExpenseTarget : PXStringListAttribute
    {
		public const string Off = "Off";
        public const string GL = "GL";
        public const string APBill = "APBill";

        public CWCCExpenseTarget()
            : base(
			new[] 
                {
                    Off, 
					GL,
					APBill
                },
new[] {
					Off, 
					GL,
					APBill
                }
)
        {
		}

        public class off : PX.Data.BQL.BqlString.Constant<CWCCExpenseTarget.off>
        {
            public off()
                : base(Off)
            {
            }
        }
        public class aPBill : PX.Data.BQL.BqlString.Constant<CWCCExpenseTarget.aPBill>
        {
            public aPBill()
                : base(APBill)
            {
            }
        }

        /// <summary>
        /// gL wraps GL; the order of the nested classes has no effect on the list, which takes its
        /// order from the constructor arrays.
        /// </summary>
        public class gL : PX.Data.BQL.BqlString.Constant<CWCCExpenseTarget.gL>

        {
            public gL()
                : base(GL)
            {
            }
        }
    }

    /// <summary>
    /// Labels differ from codes here: BILLCHECK displays as Bills/Checks and QCHECK as QuickChecks.
    /// </summary>
    public class CWCCInvoiceTarget : PXStringListAttribute
    {
		public const string Off = "OFF";
        public const string BillCheck = "BILLCHECK";
        public const string QCheck = "QCHECK";

        public CWCCInvoiceTarget()
            : base(
			new[] 
                {
                    Off, 
					BillCheck,
                    QCheck
                },
new[] {
					"Off", 
					"Bills/Checks",
                    "QuickChecks"
                }
)
        {
		}

        public class off : PX.Data.BQL.BqlString.Constant<CWCCInvoiceTarget.off>
        {
            public off()
                : base(Off)
            {
            }
        }
        public class billCheck : PX.Data.BQL.BqlString.Constant<CWCCInvoiceTarget.billCheck>
        {
            public billCheck()
                : base(BillCheck)
            {
            }
        }

        public class qCheck : PX.Data.BQL.BqlString.Constant<CWCCInvoiceTarget.qCheck>

        {
            public qCheck()
                : base(QCheck)
            {
            }
        }
    }

    /// <summary>
    /// The constant names are longer than the stored codes: WriteToConcur stores Concur and
    /// WriteToLog stores Log.
    /// </summary>
    public class CWCCVendorUpdateOption : PXStringListAttribute
    {
		public const string Off = "Off";
        public const string WriteToConcur = "Concur";
        public const string WriteToLog = "Log";

        public CWCCVendorUpdateOption()
            : base(
			new[] 
                {
                    Off, 
					WriteToConcur,
                    WriteToLog
                },
new[] {
					Off, 
					WriteToConcur,
                    WriteToLog
                }
)
        {
		}

        public class off : PX.Data.BQL.BqlString.Constant<CWCCVendorUpdateOption.off>
        {
            public off()
                : base(Off)
            {
            }
        }
        public class writeToConcur : PX.Data.BQL.BqlString.Constant<CWCCVendorUpdateOption.writeToConcur>
        {
            public writeToConcur()
                : base(WriteToConcur)
            {
            }
        }

        public class writeToLog : PX.Data.BQL.BqlString.Constant<CWCCVendorUpdateOption.writeToLog>

        {
            public writeToLog()
                : base(WriteToLog)
            {
            }
        }
    }

    /// <summary>
    /// VNotClass stores Not Class with an embedded space, so the code must be matched exactly,
    /// including the space.
    /// </summary>
    public class CWCCVendorsToUpdate : PXStringListAttribute
    {
		public const string All = "All";
        public const string VClass = "Class";
        public const string VNotClass = "Not Class";
        public const string Flagged = "Flagged";

        public CWCCVendorsToUpdate()
            : base(
			new[] 
                {
                    All, 
					VClass,
                    VNotClass,
                    Flagged
                },
new[] {
					All, 
					VClass,
                    VNotClass,
                    Flagged
                }
)
        {
		}

        public class all : PX.Data.BQL.BqlString.Constant<CWCCVendorsToUpdate.all>
        {
            public all()
                : base(All)
            {
            }
        }
        public class vClass : PX.Data.BQL.BqlString.Constant<CWCCVendorsToUpdate.vClass>
        {
            public vClass()
                : base(VClass)
            {
            }
        }

        public class vNotClass : PX.Data.BQL.BqlString.Constant<CWCCVendorsToUpdate.vNotClass>

        {
            public vNotClass()
                : base(VNotClass)
            {
            }
        }
        public class flagged : PX.Data.BQL.BqlString.Constant<CWCCVendorsToUpdate.flagged>

        {
            public flagged()
                : base(Flagged)
            {
            }
        }
    }

    /// <summary>
    /// BRANCH matches the literal that CWCCCrossRefMaint tests to show its branch filter; changing
    /// this code without that literal would hide the field.
    /// </summary>
    public class CWCCMapType : PXStringListAttribute
    {
		public const string Branch = "BRANCH";
        public const string Vendor = "VENDOR";
        public const string Account = "ACCOUNT";
        public const string SubAccount = "SUBACCOUNT";

        public CWCCMapType()
            : base(
			new[] 
                {
                    Branch, 
					Vendor,
                    Account,
                    SubAccount
                },
new[] {
					Branch, 
					Vendor,
                    Account,
                    SubAccount
                }
)
        {
		}

        public class branch : PX.Data.BQL.BqlString.Constant<CWCCMapType.branch>
        {
            public branch()
                : base(Branch)
            {
            }
        }
        public class vendor : PX.Data.BQL.BqlString.Constant<CWCCMapType.vendor>
        {
            public vendor()
                : base(Vendor)
            {
            }
        }
        public class account : PX.Data.BQL.BqlString.Constant<CWCCMapType.account>
        {
            public account()
                : base(Account)
            {
            }
        }

        /// <summary>
        /// subAccount wraps SUBACCOUNT as one word with no separator, unlike the spaced code in
        /// CWCCVendorsToUpdate.
        /// </summary>
        public class subAccount : PX.Data.BQL.BqlString.Constant<CWCCMapType.subAccount>

        {
            public subAccount()
                : base(SubAccount)
            {
            }
        }
    }

    /// <summary>
    /// Three choices for where a period is taken from; as in CWCCInvoiceTarget, the upper-case
    /// codes are shown with readable labels such as AP Bill Screen.
    /// </summary>
    public class CWCCDerivePeriodFrom : PXStringListAttribute
    {
		public const string Off = "OFF";
        public const string APBillScreen = "SCREEN";
        public const string DateValue = "DATE";

        public CWCCDerivePeriodFrom()
            : base(
			new[] 
                {
                    Off, 
					APBillScreen,
                    DateValue
                },
new[] {
					"Off", 
					"AP Bill Screen",
                    "Date Value"
                }
)
        {
		}

        public class off : PX.Data.BQL.BqlString.Constant<CWCCDerivePeriodFrom.off>
        {
            public off()
                : base(Off)
            {
            }
        }
        public class aPBillScreen : PX.Data.BQL.BqlString.Constant<CWCCDerivePeriodFrom.aPBillScreen>
        {
            public aPBillScreen()
                : base(APBillScreen)
            {
            }
        }

        /// <summary>
        /// dateValue wraps DATE, the last of the three codes, so it can be used in BQL conditions
        /// like the others.
        /// </summary>
        public class dateValue : PX.Data.BQL.BqlString.Constant<CWCCDerivePeriodFrom.dateValue>

        {
            public dateValue()
                : base(DateValue)
            {
            }
        }
    }

}
