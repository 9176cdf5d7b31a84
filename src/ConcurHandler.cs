/*
 * Connects the ERP to Concur over its REST API. It gets OAuth tokens from the setup record, lists
 * extract jobs, downloads their files and stages each file as an expense, payment or bill header
 * with lines, and it pushes vendors to Concur as JSON. Each Get method follows one path: it reads
 * the extract map row for its synch type, gets an access token, fetches the job list, skips jobs
 * that are unfinished or already staged, and hands each file's text to the matching create method.
 * The create methods read column positions from the field maps and split each data line. They save
 * the header, the lines and the raw file as an attachment, and they return null after logging any
 * failure. Vendor pushes run createVendorJSON, sendVendor and UpdateSynchInfo in that order.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using PX.Data;
using PX.Data.BQL;
using PX.Data.BQL.Fluent;
using System.Net;
using System.IO;
using System.Web;
using PX.Objects.CR;
using System.Web.Script.Serialization;
using PX.Objects.CA;
using System.Text.RegularExpressions;
using SharpCompress;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using PX.SM;
using PX.Objects.CS;
using System.Linq;
using System.Text;
using PX.Objects.EP;
using PX.Objects.GL;
using PX.Objects.AR;
using PX.Objects.AP;
using PX.Objects.PM;

namespace bridaZo
{
    /// <summary>
    /// Implements IConcurService and holds no instance fields. Each call creates fresh graphs and
    /// reads the setup row again, so calls share state only through the database. Most public
    /// methods are virtual, so a subclass can replace a single step, such as token retrieval or
    /// line parsing, without copying the whole flow.
    /// </summary>
    public class ConcurHandler : IConcurService
    {
        /// <summary>
        /// Shape of the token endpoint's JSON reply. JavaScriptSerializer binds its keys to these
        /// properties by name, so they must keep the exact key spelling. Callers check and use only
        /// access_token.
        /// </summary>
        public class LoginRequest
        {
            public string access_token { get; set; }
            public string id_token { get; set; }
            public string refresh_token { get; set; }
            public int refresh_expires_in { get; set; }
            public string scope { get; set; }
            public string geolocation { get; set; }
            public int expires_in { get; set; }
            public string token_type { get; set; }
            public object application { get; set; }
        }

        /// <summary>
        /// The same token reply as read by GetRefreshToken, where only refresh_token is used. It
        /// adds companyUUID and has no application member.
        /// </summary>
        public class RefreshRequest
        {
            public string access_token { get; set; }
            public string id_token { get; set; }
            public string refresh_token { get; set; }
            public int refresh_expires_in { get; set; }
            public string scope { get; set; }
            public string geolocation { get; set; }
            public int expires_in { get; set; }
            public string token_type { get; set; }
            public string companyUUID { get; set; }
        }

        /// <summary>
        /// One entry of the extract job list. cleanNames rewrites the hyphenated keys status-link,
        /// start-time, stop-time and file-link into these underscore names before deserializing. id
        /// is cut at its "/job/" segment by stripJobID, status is compared with "Complete" or "2",
        /// and file_link is used as the full download URL.
        /// </summary>
        public class job
        {
            public string id { get; set; }
            public string status_link { get; set; }
            public string start_time { get; set; }
            public string stop_time { get; set; }
            public string status { get; set; }
            public string file_link { get; set; }
        }

        /// <summary>
        /// One extract definition as returned by getExtractDefinitions. GetExtractIDsAndNames keys
        /// its result by the last '/' segment of id and stores name as the value.
        /// </summary>
        public class extractdef
        {
            public string id { get; set; }
            public string name { get; set; }
            public string job_link { get; set; }
        }

        /// <summary>
        /// Checks the setup by requesting an access token with the given record and cache. The
        /// cache is needed so getAccessToken can switch the encrypted fields to their decrypted
        /// values. The method returns true or throws: an empty token, unreadable JSON and a
        /// transport error all end in the same PXException, so it never returns false.
        /// </summary>
        public virtual bool TestConfig(CWCCSetup config,PXCache configCache)
        {
            try
            {
                RestResponse response = getAccessToken(config,configCache);
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                LoginRequest lg = serializer.Deserialize<LoginRequest>(response.Content);
                if (string.IsNullOrEmpty(lg.access_token))
                {
                    throw new PXException("A successful login could not be completed using the current configuration.");
                }
                return true;
            }
            catch (Exception)
            {
                throw new PXException("A successful login could not be completed using the current configuration.");
            }
        }


        /// <summary>
        /// Pulls new expense extract jobs and stages each one as a CWCCExpense, returning the
        /// headers created in this run; an empty list means no new completed job produced records.
        /// The extract id comes from the EXPENSE map row, and a missing row or empty id is logged
        /// and raised before any request. Unlike payments and bills, this path never opens a ZIP:
        /// the response body is passed to createExpenseRecords as text.
        /// </summary>
        public virtual List<CWCCExpense> GetExpenses()
        {
            List<CWCCExpense> insertedRecords = new List<CWCCExpense>();
            string extractid = getExtractIDFromSynchType("EXPENSE");
            if (!string.IsNullOrEmpty(extractid))
            {
                // A fresh setup graph whose Current is set to the first setup row, because
                // getAccessToken decrypts fields on this graph's cache for this record.
                CWCCSetupMaint graphsetup = PX.Data.PXGraph.CreateInstance<CWCCSetupMaint>();
                graphsetup.CWSetup.Current = SelectFrom<CWCCSetup>.View.Select(graphsetup);
                try
                {
                    RestResponse response = getAccessToken(graphsetup.CWSetup.Current, graphsetup.CWSetup.Cache);
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    LoginRequest lg = serializer.Deserialize<LoginRequest>(response.Content);
                    // The token reply is parsed even on an HTTP error; an error body gives no
                    // access_token, and that is what marks the login as failed here.
                    if (string.IsNullOrEmpty(lg.access_token)) throw new PXException("A successful login could not be completed using the current configuration.");
                    try
                    {
                        RestResponse jobresponse = getLast100JobsExtract(graphsetup.CWSetup.Current, extractid, lg.access_token);
                        // The job list uses hyphenated keys, so cleanNames renames them before
                        // deserializing; otherwise status_link, file_link and the time fields
                        // would stay null.
                        string names_cleaned = cleanNames(jobresponse.Content);
                        List<job> jobs = serializer.Deserialize<List<job>>(names_cleaned);
                        foreach (var j in jobs)
                        {
                            // Entries without an id are skipped without a log, since stripJobID
                            // and jobAlreadyPulled both need it.
                            if (j.id != null)
                            {
                                // A job is fetched only when it is finished, reported as
                                // "Complete" or "2", and no expense header with the same extract
                                // id and stripped job id is stored yet. The header saved by an
                                // earlier run is what keeps a job from being staged twice.
                                if (!jobAlreadyPulled(extractid, j.id, "EXPENSE") && (j.status == "Complete" || j.status == "2"))
                                {
                                    RestResponse fileresponse = getFileForJob(j.file_link, lg.access_token);
                                    // createExpenseRecords saves everything itself and returns
                                    // null after logging on any error, so a bad file is reported
                                    // here as having no records and the loop moves on to the next
                                    // job.
                                    CWCCExpense newRecord = createExpenseRecords(fileresponse.Content, extractid, j.id);
                                    if (newRecord != null)
                                    {
                                        insertedRecords.Add(newRecord);
                                    }
                                    else
                                    {
                                        CWCCLogEntry.AddLog("GetExpenses", "No expense records for job - "+stripJobID(j.id), "E", "EXPENSE");
                                    }
                                }
                                else
                                {
                                    // Skips, whether for status or for an existing header, are
                                    // logged only when VerboseLogging is true.
                                    if (graphsetup.CWSetup.Current.VerboseLogging == true) CWCCLogEntry.AddLog("GetExpenses", "Job Skipped - " + stripJobID(j.id), "I", "EXPENSE");
                                }
                            }
                        }
                    }
                    catch (Exception e2)
                    {
                        CWCCLogEntry.AddLog("GetExpenses-e1-", e2.Message, "E", "EXPENSE");
                        throw new PXException("Error occurred - could not retrieve extract files.");
                    }
                }
                catch (Exception e)
                {
                    CWCCLogEntry.AddLog("GetExpenses-e2-", e.Message, "E", "EXPENSE");
                    throw new PXException("A successful login could not be completed using the current configuration.");
                }                
            }
            else
            {
                CWCCLogEntry.AddLog("GetExpenses-e3-", "Could not determine ExtractID from CWCCExtractMap.", "E", "EXPENSE");
                throw new PXException("Could not determine ExtractID from CWCCExtractMap.");
            }
            return insertedRecords;
        }

        /// <summary>
        /// Pulls payment (CHECK) extract jobs and stages each file as a CWCCPayment through
        /// createPaymentRecords. It reads the whole map row rather than only the id, because Zip
        /// and FileFilter decide how the job file is read.
        /// </summary>
        public virtual List<CWCCPayment> GetPayments()
        {

            List<CWCCPayment> insertedRecords = new List<CWCCPayment>();
            // A missing map gives no id, which the empty-id check below reports.
            CWCCExtractMap extractMap = getExtractFromSynchType("CHECK");
            string extractid = extractMap?.ConcurExtract;
            if (!string.IsNullOrEmpty(extractid))
            {
                CWCCSetupMaint graphsetup = PX.Data.PXGraph.CreateInstance<CWCCSetupMaint>();
                graphsetup.CWSetup.Current = SelectFrom<CWCCSetup>.View.Select(graphsetup);
                try
                {
                    RestResponse response = getAccessToken(graphsetup.CWSetup.Current, graphsetup.CWSetup.Cache);
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    LoginRequest lg = serializer.Deserialize<LoginRequest>(response.Content);
                    if (string.IsNullOrEmpty(lg.access_token)) throw new PXException("A successful login could not be completed using the current configuration.");
                    try
                    {
                        RestResponse jobresponse = getLast100JobsExtract(graphsetup.CWSetup.Current, extractid, lg.access_token);
                        string names_cleaned = cleanNames(jobresponse.Content);
                        List<job> jobs = serializer.Deserialize<List<job>>(names_cleaned);
                        foreach (var j in jobs)
                        {
                            if (j.id != null)
                            {
                                if (!jobAlreadyPulled(extractid, j.id, "CHECK") && (j.status == "Complete" || j.status == "2"))
                                {
                                    // With Zip set, the job file is fetched as raw bytes and
                                    // opened as an archive. Each entry whose name contains
                                    // FileFilter is read as text and staged on its own, so two
                                    // matching entries give two headers with the same job id in
                                    // one run. An empty FileFilter matches every entry, and
                                    // entries that read as empty text are skipped without a log.
                                    if (extractMap.Zip == true) 
                                    {
                                        byte[] ab = getZIPFileForJob(j.file_link, lg.access_token);
                                        using (MemoryStream memstream = new MemoryStream(ab))
                                        {
                                            using ZipArchive archive = SharpCompress.Archives.Zip.ZipArchive.Open(memstream);
                                            // The using declarations dispose the archive, and each
                                            // entry's stream and reader, when their enclosing
                                            // blocks end.
                                            foreach (var zipitem in archive.Entries)
                                            {
                                                if (zipitem.Key.Contains(extractMap.FileFilter))
                                                {
                                                    using var entry = zipitem.OpenEntryStream();
                                                    using var reader = new StreamReader(entry);
                                                    var fileContent = reader.ReadToEnd();
                                                    if (!string.IsNullOrEmpty(fileContent))
                                                    {
                                                        CWCCPayment newRecord = createPaymentRecords(fileContent, extractid, j.id);
                                                        if (newRecord != null)
                                                        {
                                                            insertedRecords.Add(newRecord);
                                                        }
                                                        else
                                                        {
                                                            CWCCLogEntry.AddLog("GetPayments", "No APPayment records for job - "+stripJobID(j.id), "E", "CHECK");
                                                        }
                                                    }
                                                }
                                            }
                                        }                                        
                                    }
                                    else
                                    {
                                        // Without Zip, the response body text is taken as the file
                                        // itself.
                                        RestResponse fileresponse = getFileForJob(j.file_link, lg.access_token);
                                        CWCCPayment newRecord = createPaymentRecords(fileresponse.Content, extractid, j.id);
                                        if (newRecord != null)
                                        {
                                            insertedRecords.Add(newRecord);
                                        }
                                        else
                                        {
                                            CWCCLogEntry.AddLog("GetPayments", "No APPayment records for job - "+stripJobID(j.id), "E", "CHECK");
                                        }
                                    }

                                }
                                else
                                {
                                    if (graphsetup.CWSetup.Current.VerboseLogging == true) CWCCLogEntry.AddLog("GetPayments", "Job Skipped - " + stripJobID(j.id), "I", "CHECK");
                                }
                            }
                        }
                    }
                    catch (Exception e2)
                    {
                        CWCCLogEntry.AddLog("GetPmts-e1-", e2.Message, "E", "CHECK");
                        throw new PXException("Error occurred - could not retrieve Payments,");
                    }
                }
                catch (Exception)
                {
                    CWCCLogEntry.AddLog("GetPmts-e2-", "Could not determine ExtractID from CWCCExtractMap.", "E", "CHECK");
                    throw new PXException("Error occurred - could not retrieve Payments,");
                }
            }
            else
            {
                CWCCLogEntry.AddLog("GetPmts-e3-", "Could not determine ExtractID from CWCCExtractMap.", "E", "CHECK");
                throw new PXException("Could not determine ExtractID from CWCCExtractMap.");
            }
            return insertedRecords;
        }

        /// <summary>
        /// Same flow as GetPayments for the APBILL map row. Each job file, or each matching ZIP
        /// entry, is staged as a CWCCBill through createBillRecords, and the headers created in
        /// this run are returned.
        /// </summary>
        public virtual List<CWCCBill> GetBills()
        {
            List<CWCCBill> insertedRecords = new List<CWCCBill>();
            CWCCExtractMap extractMap = getExtractFromSynchType("APBILL");
            string extractid = extractMap?.ConcurExtract;
            if (!string.IsNullOrEmpty(extractid))
            {
                CWCCSetupMaint graphsetup = PXGraph.CreateInstance<CWCCSetupMaint>();
                graphsetup.CWSetup.Current = SelectFrom<CWCCSetup>.View.Select(graphsetup);
                try
                {
                    RestResponse response = getAccessToken(graphsetup.CWSetup.Current, graphsetup.CWSetup.Cache);
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    LoginRequest lg = serializer.Deserialize<LoginRequest>(response.Content);
                    if (string.IsNullOrEmpty(lg.access_token)) throw new PXException("A successful login could not be completed using the current configuration.");
                    try
                    {
                        RestResponse jobresponse = getLast100JobsExtract(graphsetup.CWSetup.Current, extractid, lg.access_token);
                        string names_cleaned = cleanNames(jobresponse.Content);
                        List<job> jobs = serializer.Deserialize<List<job>>(names_cleaned);
                        foreach (var j in jobs)
                        {
                            if (j.id != null)
                            {
                                // The "APBILL" type makes jobAlreadyPulled look in the CWCCBill
                                // headers.
                                if (!jobAlreadyPulled(extractid, j.id,"APBILL") && (j.status == "Complete" || j.status == "2"))
                                {
                                    if (extractMap.Zip == true)
                                    {
                                        byte[] ab = getZIPFileForJob(j.file_link, lg.access_token);
                                        using (MemoryStream memstream = new MemoryStream(ab))
                                        {
                                            using ZipArchive archive = SharpCompress.Archives.Zip.ZipArchive.Open(memstream);
                                            foreach (var zipitem in archive.Entries)
                                            {
                                                if (zipitem.Key.Contains(extractMap.FileFilter))
                                                {
                                                    using var entry = zipitem.OpenEntryStream();
                                                    using var reader = new StreamReader(entry);
                                                    var fileContent = reader.ReadToEnd();
                                                    if (!string.IsNullOrEmpty(fileContent))
                                                    {
                                                        CWCCBill newRecord = createBillRecords(fileContent, extractid, j.id);
                                                        if (newRecord != null)
                                                        {
                                                            insertedRecords.Add(newRecord);
                                                        }
                                                        else
                                                        {
                                                            CWCCLogEntry.AddLog("GetBills", "No APBill records for job - "+stripJobID(j.id), "E", "APBILL");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        RestResponse fileresponse = getFileForJob(j.file_link, lg.access_token);
                                        CWCCBill newRecord = createBillRecords(fileresponse.Content, extractid, j.id);
                                        if (newRecord != null)
                                        {
                                            insertedRecords.Add(newRecord);
                                        }
                                        else
                                        {
                                            CWCCLogEntry.AddLog("GetBills", "No APBill records for job - "+stripJobID(j.id), "E", "APBILL");
                                        }
                                    }

                                }
                                else
                                {
                                    if (graphsetup.CWSetup.Current.VerboseLogging == true) CWCCLogEntry.AddLog("GetBills", "Job Skipped - " + stripJobID(j.id), "I", "APBILL");
                                }
                            }
                        }
                    }
                    catch (Exception e2)
                    {
                        CWCCLogEntry.AddLog("GetBills-e1-", e2.Message, "E", "APBILL");
                        throw new PXException("Error occurred - could not retrieve extract files.");
                    }
                }
                catch (Exception e)
                {
                    CWCCLogEntry.AddLog("GetBills-e2-", e.Message, "E", "APBILL");
                    throw new PXException("A successful login could not be completed using the current configuration.");
                }
            }
            else
            {
                CWCCLogEntry.AddLog("GetBills-e3-", "Could not determine ExtractID from CWCCExtractMap.", "E", "APBILL");
                throw new PXException("Could not determine ExtractID from CWCCExtractMap.");
            }
            return insertedRecords;
        }

        /// <summary>
        /// Pushes the given vendors to Concur one at a time and returns a message such as "3
        /// vendors updated". A vendor whose JSON comes back empty is skipped and not counted.
        /// synchOption is passed through unchanged to sendVendor, which decides whether anything is
        /// actually sent.
        /// </summary>
        public virtual string ProcessVendors(List<Vendor> vendors, string synchOption)
        {
            bool status;
            string returnValue = "";
            string vendorBody = "";
            int success = 0;
            CWCCSetupMaint graphsetup = PX.Data.PXGraph.CreateInstance<CWCCSetupMaint>();
            graphsetup.CWSetup.Current = SelectFrom<CWCCSetup>.View.Select(graphsetup);
            try
            {
                RestResponse response = getAccessToken(graphsetup.CWSetup.Current, graphsetup.CWSetup.Cache);
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                LoginRequest lg = serializer.Deserialize<LoginRequest>(response.Content);

                try
                {
                    foreach (Vendor vendor in vendors)
                    {
                        vendorBody = createVendorJSON(vendor);
                        if (vendorBody != "")
                        {
                            // A vendor with no last-synch stamp is sent as an insert (POST); any
                            // other vendor is sent as an update (PUT). UpdateSynchInfo writes the
                            // stamp after a successful send, so a vendor's second push normally
                            // becomes a PUT.
                            if (vendor.GetExtension<CWCCBAccountExt>().UsrCWCCLastSynch.HasValue)
                                status = sendVendor(vendorBody, graphsetup.CWSetup.Current, lg.access_token, false, synchOption);
                            else
                                status = sendVendor(vendorBody, graphsetup.CWSetup.Current, lg.access_token, true, synchOption);
                            // sendVendor returns true in "Log" mode as well, so vendors are
                            // stamped and counted there even though no request was executed.
                            if (status)
                            {
                                UpdateSynchInfo(vendor);
                                success++;
                            }
                        }
                    }
                    returnValue = success.ToString() + " vendors updated";
                }
                catch (Exception)
                {
                    throw new PXException("Error occurred - could not update vendors.");
                }
            }
            catch (Exception)
            {
                throw new PXException("Error occurred - could not update vendors.");
            }
            return returnValue;
        }

        /// <summary>
        /// Lists extract definitions as a map from id to name. Each id is cut to the text after its
        /// last '/', so an id ending in "/abc" gives the key "abc". The login check runs outside
        /// the try block, so a failed login raises its own message rather than the retrieval one.
        /// </summary>
        public virtual Dictionary<string, string> GetExtractIDsAndNames()
        {
            Dictionary<string, string> eIDs = new Dictionary<string, string>();
            CWCCSetupMaint graphsetup = PX.Data.PXGraph.CreateInstance<CWCCSetupMaint>();
            graphsetup.CWSetup.Current = SelectFrom<CWCCSetup>.View.Select(graphsetup);
            RestResponse response = getAccessToken(graphsetup.CWSetup.Current, graphsetup.CWSetup.Cache);
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            LoginRequest lg = serializer.Deserialize<LoginRequest>(response.Content);
            if (string.IsNullOrEmpty(lg.access_token)) throw new PXException("A successful login could not be completed using the current configuration.");
            try
            {
                RestResponse edefsresponse = getExtractDefinitions(graphsetup.CWSetup.Current, lg.access_token);
                string names_cleaned = cleanNames(edefsresponse.Content);
                List<extractdef> extDefs = serializer.Deserialize<List<extractdef>>(names_cleaned);
                foreach (extractdef eD in extDefs)
                {
                    // Two definitions whose ids end in the same segment make Dictionary.Add throw,
                    // which surfaces as the retrieval PXException.
                    eIDs.Add(eD.id.Split('/').Last(), eD.name);
                }
            }
            catch (Exception)
            {
                throw new PXException("Error occurred - could not retreive ExtractIDs.");
            }

            return eIDs;
        }
        /// <summary>
        /// Obtains a new refresh token with the password grant, using CompanyUUID as the username
        /// and the stored ConcurToken as the password, and returns only refresh_token. The value is
        /// not written back to the setup record, so it affects getAccessToken only once it is
        /// stored in RefreshToken.
        /// </summary>
        public virtual string GetRefreshToken(CWCCSetup config,PXCache configCache)
        {
            string refreshToken = "";
            string baseURL = config.DataCenterURI;
            // SetDecrypted on the cache makes the encrypted fields read back as plain text, so the
            // body carries the actual secret and token values.
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.clientSecret>(configCache, config, true);
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.concurToken>(configCache, config, true);
            string postBODY = "client_id="+config.ClientID+ "&client_secret=" + config.ClientSecret+
               "&password="+ config.ConcurToken + "&username="+ config.CompanyUUID+ "&grant_type=password&credtype=authtoken";
            var client = new RestClient(baseURL);
            var request = new RestRequest("oauth2/v0/token", RestSharp.Method.Post);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            // The whole form string goes in as one raw request body parameter, sent with the form
            // content type.
            request.AddParameter("application/x-www-form-urlencoded", postBODY, ParameterType.RequestBody);
            RestResponse response = client.Execute(request);
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // An error reply deserializes with a null refresh_token, and the next check turns that
            // into a PXException.
            RefreshRequest lg = serializer.Deserialize<RefreshRequest>(response.Content);
            if (string.IsNullOrEmpty(lg.refresh_token)) throw new PXException("Refresh Token was not obtained from Concur.");
            refreshToken = lg.refresh_token;
            return refreshToken;
        }
        /// <summary>
        /// Exchanges the stored refresh token for an access token (refresh_token grant) and returns
        /// the raw response without checking its status. Each caller deserializes the reply as
        /// LoginRequest and treats an empty access_token as a failed login. It is called once per
        /// run, and that single token serves every later request in the run.
        /// </summary>
        public virtual RestResponse getAccessToken(CWCCSetup config, PXCache configCache)
        {
            string url = config.DataCenterURI;
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.clientSecret>(configCache, config, true);
            PXDBCryptStringAttribute.SetDecrypted<CWCCSetup.refreshToken>(configCache, config, true);
            string postBODY = "client_id=" + config.ClientID + "&client_secret=" + config.ClientSecret +
              "&grant_type=refresh_token&refresh_token=" + config.RefreshToken;
            var client = new RestClient(url);
            var request = new RestRequest("oauth2/v0/token", RestSharp.Method.Post);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("application/x-www-form-urlencoded", postBODY, ParameterType.RequestBody);
            RestResponse response = client.Execute(request);
            return response;
        }

        /// <summary>
        /// GET of the job list for one extract, relative to the data center URI. The reply is raw
        /// JSON, which callers pass through cleanNames. No paging or count parameter is set here.
        /// </summary>
        public virtual RestResponse getLast100JobsExtract(CWCCSetup config, string extractid, string access_token)
        {
            string atoken = "Bearer " + access_token;
            var client = new RestClient(config.DataCenterURI);
            var request = new RestSharp.RestRequest("/api/expense/extract/v1.0/" + extractid + "/job", RestSharp.Method.Get);
            request.AddHeader("Authorization", atoken);
            RestResponse response = client.Execute(request);
            return response;
        }

        /// <summary>
        /// file_link is a full URL, so it becomes the client's base address and the request
        /// resource is empty; the same bearer token is sent with it.
        /// </summary>
        public virtual RestResponse getFileForJob(string URL, string access_token)
        {
            string atoken = "Bearer " + access_token;
            var client = new RestClient(URL);
            var request = new RestSharp.RestRequest("", RestSharp.Method.Get);
            request.AddHeader("Authorization", atoken);
            RestResponse response = client.Execute(request);
            return response;
        }

        /// <summary>
        /// Same request as getFileForJob, but DownloadData returns the body as raw bytes, so a ZIP
        /// archive is not decoded as text.
        /// </summary>
        public virtual byte[] getZIPFileForJob(string URL, string access_token)
        {
            string atoken = "Bearer " + access_token;
            var client = new RestClient(URL);
            var request = new RestSharp.RestRequest("", RestSharp.Method.Get);
            request.AddHeader("Authorization", atoken);
            byte[] response = client.DownloadData(request);
            return response;
        }

        /// <summary>
        /// GET of all extract definitions, relative to the data center URI.
        /// </summary>
        public virtual RestResponse getExtractDefinitions(CWCCSetup config, string access_token)
        {
            string atoken = "Bearer " + access_token;
            var client = new RestClient(config.DataCenterURI);
            var request = new RestSharp.RestRequest("/api/expense/extract/v1.0/", RestSharp.Method.Get);
            request.AddHeader("Authorization", atoken);
            RestResponse response = client.Execute(request);
            return response;
        }

        /// <summary>
        /// Sends one vendor body to the invoice vendors endpoint, as POST for an insert and PUT
        /// otherwise, and returns whether the vendor counts as synched.
        /// </summary>
        public virtual bool sendVendor(string body, CWCCSetup config, string access_token, bool insert, string synchOption)
        {
            bool status = false;
            CustomerMaint graphcustmaint = PX.Data.PXGraph.CreateInstance<CustomerMaint>();
            string atoken = "Bearer " + access_token;
            var client = new RestClient(config.DataCenterURI);
            RestRequest request;
            if (insert)
                request = new RestSharp.RestRequest("/api/v3.1/invoice/vendors", RestSharp.Method.Post);
            else
                request = new RestSharp.RestRequest("/api/v3.1/invoice/vendors", RestSharp.Method.Put);
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Authorization", atoken);
            request.AddParameter("application/json", body, ParameterType.RequestBody);

            // Only "Concur" executes the request. status becomes true only for 200 OK, so another
            // success code leaves it false without a log. A 400 is logged twice, once with the
            // fixed message and once with the reply content, and every other failure logs the
            // content.
            if (synchOption == "Concur")
            {
                RestResponse response = client.Execute(request);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    status = true;
                }
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    status = false;
                    CWCCLogEntry.AddLog("sendVendor", "Error 400 - BadRequest", "E", "VENDSYNCH");
                }
                if (!response.IsSuccessful)
                {
                    status = false;
                    // The content is cut to at most 3983 characters, so with the 7-character
                    // "Error: " prefix the message is at most 3990 characters.
                    CWCCLogEntry.AddLog("sendVendor", "Error: " + response.Content.Substring(0, Math.Min(3983, response.Content.Length)), "E", "VENDSYNCH");
                }
            }

            // In "Log" mode the request is built but never executed: the body is logged and
            // success is returned. A synchOption other than "Concur" or "Log" returns false
            // without sending or logging anything.
            if (synchOption == "Log")
            {
                if (insert)
                {
                    // The 13-character "POST - Body: " prefix plus at most 3987 body characters
                    // gives a message of at most 4000 characters; the PUT prefix is one character
                    // shorter.
                    CWCCLogEntry.AddLog("sendVendor", "POST - Body: " + body.Substring(0, Math.Min(3987, body.Length)), "I", "VENDSYNCH");
                }
                else
                {
                    CWCCLogEntry.AddLog("sendVendor", "PUT - Body: " + body.Substring(0, Math.Min(3987, body.Length)), "I", "VENDSYNCH");
                }
                status = true;
            }
            return status;
        }

        /// <summary>
        /// Replaces commas inside quoted text with spaces, so a later split on commas does not
        /// break a quoted field. The first loop flips the flag at each quote; because the flag
        /// starts true, it ends true only when the line has an even number of quotes. Only then
        /// does the second loop blank the commas between an opening and a closing quote, leaving
        /// the quotes in place. Example: a,"b,c",d becomes a,"b c",d, while a line with an odd
        /// quote count comes back unchanged. Only commas are replaced, whatever delimiter the
        /// extract map sets.
        /// </summary>
        public virtual string cleanLine(string line)
        {
            StringBuilder result = new StringBuilder(line);
            bool openStringFormat = true;
            for (int i = 0; i < result.Length; ++i)
            {
                char n = result[i];
                if (n == '"')
                {
                    openStringFormat = !openStringFormat;
                }
            }
            if (openStringFormat)
            {
                bool inString = false;
                for (int i = 0; i < result.Length; ++i)
                {
                    char n = result[i];
                    if (n == '"')
                    {
                        inString = !inString;
                    }
                    if (n == ',' & inString)
                    {
                        result[i] = ' ';
                    }
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Renames four hyphenated JSON keys to underscore forms so JavaScriptSerializer can bind
        /// them to the properties of job. The replacement is plain text over the whole content.
        /// </summary>
        public virtual string cleanNames(string content)
        {
            content = content.Replace("status-link", "status_link");
            content = content.Replace("start-time", "start_time");
            content = content.Replace("stop-time", "stop_time");
            content = content.Replace("file-link", "file_link");
            return content;
        }

        /// <summary>
        /// Returns ConcurExtract from the extract map row for the synch type, or an empty string
        /// when no row matches. The select result converts to its first matching row.
        /// </summary>
        public virtual string getExtractIDFromSynchType(string synchtype)
        {
            string returnValue = "";
            CWCCSetupMaint graphsetup = PXGraph.CreateInstance<CWCCSetupMaint>();
            CWCCExtractMap exMap = SelectFrom<CWCCExtractMap>.Where<CWCCExtractMap.synchObject.IsEqual<@P.AsString>>.View.Select(graphsetup, synchtype);
            if (exMap != null)
            {
                returnValue = exMap.ConcurExtract;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the whole map row for the synch type, or null if none matches, for callers that
        /// also need Zip, FileFilter and similar settings.
        /// </summary>
        public CWCCExtractMap getExtractFromSynchType(string synchtype)
        {
            CWCCSetupMaint graphsetup = PXGraph.CreateInstance<CWCCSetupMaint>();
            return SelectFrom<CWCCExtractMap>.Where<CWCCExtractMap.synchObject.IsEqual<@P.AsString>>.View.Select(graphsetup, synchtype);
        }

        /// <summary>
        /// Returns the text after the first "/job/" in a full job id, so "x/job/123" gives "123";
        /// the +5 skips the five-character marker. If the marker is absent, IndexOf gives -1, so
        /// the cut starts at index 4, and an id shorter than 4 characters throws. Headers store
        /// this stripped form, which is what jobAlreadyPulled compares against.
        /// </summary>
        public virtual string stripJobID(string fullid)
        {
            string returnValue = "";
            int i = fullid.IndexOf("/job/") + 5;
            returnValue = fullid.Substring(i, fullid.Length - i);
            return returnValue;
        }

        /// <summary>
        /// Looks in the header table for the given type for a row with the same extract id and
        /// stripped job id. An empty job id returns false, so the job is allowed.
        /// </summary>
        public virtual bool jobAlreadyPulled(string extractid, string fulljob, string extracttype)
        {
            bool retValue = false; //default to allow pull
            if (!string.IsNullOrEmpty(fulljob))
            {
                string JobID = stripJobID(fulljob);
                CWCCSetupMaint graphsetup = PXGraph.CreateInstance<CWCCSetupMaint>();
                switch (extracttype)
                {
                    case "EXPENSE":
                        CWCCExpense existingHeader = SelectFrom<CWCCExpense>.
                                                        Where<CWCCExpense.extractID.Equals<@P.AsString>.
                                                         And<CWCCExpense.jobID.IsEqual<@P.AsString>>>.View.Select(graphsetup, extractid, JobID);
                        retValue = (existingHeader != null); //already exists if we found a header
                        break;
                    case "CHECK":
                        CWCCPayment existingHeaderPmt = SelectFrom<CWCCPayment>.
                                                        Where<CWCCPayment.extractID.Equals<@P.AsString>.
                                                        And<CWCCPayment.jobID.IsEqual<@P.AsString>>>.View.Select(graphsetup, extractid, JobID);
                        retValue = (existingHeaderPmt != null); //already exists if we found a header
                        break;
                    case "APBILL":
                        CWCCBill existingHeaderBill = SelectFrom<CWCCBill>.
                                                        Where<CWCCBill.extractID.Equals<@P.AsString>.
                                                        And<CWCCBill.jobID.IsEqual<@P.AsString>>>.View.Select(graphsetup, extractid, JobID);
                        retValue = (existingHeaderBill != null); //already exists if we found a header
                        break;
                    // An unknown type counts as already pulled, so a caller would skip every job
                    // of that type.
                    default:
                        retValue = true;
                        break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Cuts value to at most length characters, so a 12-character value with length 10 keeps
        /// its first 10. A null value becomes an empty string and is logged only when verbose is
        /// true, always under EXPENSE whichever extract is being read.
        /// </summary>
        public virtual string safeField(string value,int length,bool? verbose)
        {
            if (value!=null)
            {
                if (value.Length <= length) return value;
                return value.Substring(0, length);
            }
            else
            {
                if (verbose==true) CWCCLogEntry.AddLog("safeField","Null Field value detected","I","EXPENSE");
                return "";
            }
        }

        /// <summary>
        /// Maps a field name to its column index and checks it against upperbound, the last valid
        /// index of the split line. Example: a line of 31 fields has upperbound 30, so a mapping of
        /// 30 passes and 31 throws. A missing name also throws, and both messages are logged under
        /// APBILL whatever the caller. A name mapped to null passes the bound test, because any
        /// comparison with null is false, and the cast then throws InvalidOperationException.
        /// </summary>
        public virtual int getFieldNbrFromMapping(Dictionary<string, int?> maps, string field, int upperbound)
        {
            int? n = -1;
            if (!maps.TryGetValue(field, out n))
            {
              string msg = "Field  " + field + " was not found in mappings.";
              CWCCLogEntry.AddLog("getFieldNbrFromMapping", msg, "E", "APBILL");  
              throw new PXException(msg );
            }
            if (upperbound < n)
            {
                string msg = "Field  "+field+" mapping (" + n + ") exceeds number of columns (" + upperbound + ") in file.";
                CWCCLogEntry.AddLog("getFieldNbrFromMapping", msg, "E", "APBILL");
                throw new PXException(msg);
            }
            return (int)n;
        }

        /// <summary>
        /// Stages one payment file as a CWCCPayment header with CWCCPaymentLines and returns the
        /// saved header, or null after logging if anything throws. The first line is a header row:
        /// its second field holds the job date as digits and its third the payment count. Later
        /// lines longer than 100 characters are data rows. Column positions come from the field
        /// maps, and the delimiter, expected field count and branch settings come from the extract
        /// map rows.
        /// </summary>
        public virtual CWCCPayment createPaymentRecords(string filedata, string extractid, string jobid)
        {
            try
            {
                bool? verbose = false;
                CWCCPaymentMaint ccPMtMaint = PXGraph.CreateInstance<CWCCPaymentMaint>();
                Dictionary<string, int?> fieldMappings = new Dictionary<string, int?>();
                // Keyed by AcuFieldName; a duplicate name makes Add throw, so the whole file ends
                // in the catch.
                foreach (PXResult<CWCCExtractFieldMaps> result in ccPMtMaint.FieldMaps.Select())
                {
                    var map = (CWCCExtractFieldMaps)result;
                    fieldMappings.Add(map.AcuFieldName, map.FileFieldNbr);
                }
                ccPMtMaint.ExtractMap.Select();
                string delim = ",";
                int? ExFields = 0;
                bool? enablemultibranch = false;
                bool? onlyProcessThoseBranches = false;
                int branchidx = 0;
                bool SkipLine = false;
                bool HasLine = false;
                foreach (PXResult<CWCCCrossRefHdr> pm in SelectFrom<CWCCCrossRefHdr>.Where<CWCCCrossRefHdr.mapType.IsEqual<@P.AsString>>.View.Select(ccPMtMaint, "BRANCH"))
                {
                    var header = (CWCCCrossRefHdr)pm;
                    onlyProcessThoseBranches = header.OnlyProcessTheseBranches;
                }
                Dictionary<string, string> branchxref = new Dictionary<string, string>();
                foreach (PXResult<CWCCCrossRefDet> y in SelectFrom<CWCCCrossRefDet>.Where<CWCCCrossRefDet.mapType.IsEqual<@P.AsString>>.View.Select(ccPMtMaint, "BRANCH"))
                {
                    var xrefdet = (CWCCCrossRefDet)y;
                    branchxref.Add(xrefdet.Value, xrefdet.MappedValue);
                }
                // Each row overwrites these settings, so if the view returns several rows the last
                // one read wins. A null Delimiter falls back to a comma, and branchidx stays 0
                // unless multi-branch is on and BranchField is set.
                foreach (PXResult<CWCCExtractMap> pm in ccPMtMaint.ExtractMap.Select())
                {
                    var em = (CWCCExtractMap)pm;
                    delim = em.Delimiter ?? ",";
                    ExFields = em.ExpectedFieldCount;
                    enablemultibranch = em.EnableMultiBranch;
                    if (enablemultibranch == true && em.BranchField != null)
                        branchidx = (int)em.BranchField;
                }
                verbose = ccPMtMaint.SetupRecord.Current.VerboseLogging;
                CWCCPayment newHeader = new CWCCPayment();
                newHeader.ExtractID = extractid;
                newHeader.JobID = stripJobID(jobid);
                newHeader.PulledFromConcurDate = ccPMtMaint.Accessinfo.BusinessDate;
                // The header is inserted before any line is read, so lines can copy its ExtractID
                // and stripped JobID. It is persisted only by PressSave after the loop.
                newHeader = ccPMtMaint.Payment.Current = ccPMtMaint.Payment.Insert(newHeader);
                // Environment.NewLine depends on the platform, and data that uses a different line
                // ending stays a single line, which is then read only as the header row.
                string[] lines = Regex.Split(filedata, System.Environment.NewLine);
                int lc = 1;
                foreach (string line in lines)
                {
                    // The first line is read only for header values and is never staged as a
                    // payment line, since the data branch below requires lc != 1.
                    if (lc == 1)
                    {
                        string cleaned = cleanLine(line);
                        var f1 = cleaned.Split(Convert.ToChar(delim));
                        int pc = 0;
                        // Both branches assign pc. When parsing fails, TryParse sets pc to 0, so a
                        // missing or non-numeric count gives 0 and status "P" rather than "NP". A
                        // header row with fewer than three fields throws into the catch.
                        if (int.TryParse(f1[2],out pc)) 
                            newHeader.PaymentCount = pc; 
                        else 
                            newHeader.PaymentCount=pc;

                        newHeader.Status = newHeader.PaymentCount == 0 ? "P" : "NP";
                        // The job date is read as year, month and day from the first four, the
                        // next two and the next two characters. If any part fails to parse,
                        // TryParse sets it to 0 and the DateTime constructor throws; the empty
                        // catch then leaves JobDate unset. Fields shorter than 8 characters skip
                        // this block.
                        if (f1[1].Length >= 8)
                        {
                            try
                            {
                                int yy = 1900;
                                Int32.TryParse(f1[1].Substring(0, 4), out yy);
                                int mm = 1;
                                Int32.TryParse(f1[1].Substring(4, 2), out mm);
                                int dd = 1;
                                Int32.TryParse(f1[1].Substring(6, 2), out dd);
                                DateTime jd = new DateTime(yy, mm, dd);
                                newHeader.JobDate = jd;
                            }
                            catch
                            {
                                //notused
                            }
                        }
                    }
                    // Lines of 100 characters or fewer, such as blank trailing lines, are ignored
                    // without a log.
                    if (lc != 1 && line.Length > 100)
                    {
                        string cleaned = cleanLine(line);
                        var f1 = cleaned.Split(Convert.ToChar(delim));
                        // upb is the last index, one less than the field count, so 25 fields give
                        // upb 24. Payments accept a upb of ExpectedFieldCount or more, while bills
                        // and expenses require it to be equal.
                        var upb = f1.GetUpperBound(0);
                        if (upb >= ExFields)
                        {
                            CWCCPaymentLines newLine = new CWCCPaymentLines();
                            // With multi-branch on, the branch column passes through the BRANCH
                            // cross-reference and an empty result skips the line. SkipLine is
                            // reassigned for every line in that case and stays false when
                            // multi-branch is off.
                            if (enablemultibranch == true)
                            {
                                newLine.Branch = safeField(f1[branchidx], 50, verbose);
                                newLine.Branch = Common.ReturnXrefValue(ccPMtMaint, "BRANCH", newLine.Branch);
                                if (newLine.Branch == "")
                                {
                                    SkipLine = true; //branch xref didnt match - skip line
                                }
                                else
                                {
                                    SkipLine = false;
                                }
                            }
                            if (SkipLine == false)
                            {
                                newLine.ExtractID = newHeader.ExtractID;
                                newLine.JobID = newHeader.JobID;
                                // Line status follows the header count, so a count of 0 marks the
                                // lines "P" too.
                                newLine.Status = newHeader.PaymentCount == 0 ? "P" : "NP";
                                newLine = ccPMtMaint.Lines.Insert(newLine);
                                newLine.RequestKey = safeField(f1[getFieldNbrFromMapping(fieldMappings, "RequestKey", upb)], 10, verbose);
                                newLine.RequestID = safeField(f1[getFieldNbrFromMapping(fieldMappings, "RequestID", upb)], 50, verbose);
                                newLine.RequestName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "RequestName", upb)], 100, verbose);
                                newLine.VendorInvoiceNbr = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorInvoiceNbr", upb)], 50, verbose);
                                newLine.PONumber = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PONumber", upb)], 50, verbose);
                                newLine.PaymentStatus = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PaymentStatus", upb)], 6, verbose);
                                DateTime dtPaymentStatusDate;
                                // Both branches assign. When parsing fails, TryParse leaves
                                // default(DateTime), so the field gets DateTime.MinValue. The date
                                // pairs below follow the same rule.
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "PaymentStatusDate", upb)], out dtPaymentStatusDate))
                                {
                                    newLine.PaymentStatusDate = dtPaymentStatusDate;
                                }
                                else
                                {
                                    newLine.PaymentStatusDate = dtPaymentStatusDate;
                                }
                                newLine.CheckNumber = safeField(f1[getFieldNbrFromMapping(fieldMappings, "CheckNumber", upb)], 100, verbose);
                                newLine.PaymentMethod = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PaymentMethod", upb)], 6, verbose);
                                // For ACH payments the check number is replaced by the request
                                // key, which safeField has already made non-null and cut to 10
                                // characters.
                                if (newLine.PaymentMethod == "ACH")
                                    newLine.CheckNumber = newLine.RequestKey.ToString();
                                // Amounts and rates are kept as text cut to a fixed length; no
                                // numeric parsing happens here.
                                newLine.PaymentAmount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PaymentAmount", upb)], 50, verbose);
                                newLine.AdjustmentNotes = safeField(f1[getFieldNbrFromMapping(fieldMappings, "AdjustmentNotes", upb)], 500, verbose);
                                newLine.VendorName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorName", upb)], 255, verbose);
                                newLine.VendorCode = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorCode", upb)], 32, verbose);
                                // The vendor code is cut first and then passed through the VENDOR
                                // cross-reference, so the stored value is the result of that
                                // lookup.
                                newLine.VendorCode = Common.ReturnXrefValue(ccPMtMaint, "VENDOR", newLine.VendorCode);
                                newLine.VendorAddressCode = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorAddressCode", upb)], 64, verbose);
                                newLine.PaymentDemandID = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PaymentDemandID", upb)], 100, verbose);
                                newLine.BatchID = safeField(f1[getFieldNbrFromMapping(fieldMappings, "BatchID", upb)], 20, verbose);
                                DateTime dtFundingInitiationDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "FundingInitiationDate", upb)], out dtFundingInitiationDate))
                                {
                                    newLine.FundingInitiationDate = dtFundingInitiationDate;
                                }
                                else
                                {
                                    newLine.FundingInitiationDate = dtFundingInitiationDate;
                                }
                                DateTime dtFundingSettlementDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "FundingSettlementDate", upb)], out dtFundingSettlementDate))
                                {
                                    newLine.FundingSettlementDate = dtFundingSettlementDate;
                                }
                                else
                                {
                                    newLine.FundingSettlementDate = dtFundingSettlementDate;
                                }
                                DateTime dtReturnInitiationDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "ReturnInitiationDate", upb)], out dtReturnInitiationDate))
                                {
                                    newLine.ReturnInitiationDate = dtReturnInitiationDate;
                                }
                                else
                                {
                                    newLine.ReturnInitiationDate = dtReturnInitiationDate;
                                }
                                DateTime dtReturnSettlementDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "ReturnSettlementDate", upb)], out dtReturnSettlementDate))
                                {
                                    newLine.ReturnSettlementDate = dtReturnSettlementDate;
                                }
                                else
                                {
                                    newLine.ReturnSettlementDate = dtReturnSettlementDate;
                                }
                                DateTime dtPaymentInitiationDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "PaymentInitiationDate", upb)], out dtPaymentInitiationDate))
                                {
                                    newLine.PaymentInitiationDate = dtPaymentInitiationDate;
                                }
                                else
                                {
                                    newLine.PaymentInitiationDate = dtPaymentInitiationDate;
                                }
                                DateTime dtPaymentSettlementDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "PaymentSettlementDate", upb)], out dtPaymentSettlementDate))
                                {
                                    newLine.PaymentSettlementDate = dtPaymentSettlementDate;
                                }
                                else
                                {
                                    newLine.PaymentSettlementDate = dtPaymentSettlementDate;
                                }
                                newLine.ThirdPartyRef = safeField(f1[getFieldNbrFromMapping(fieldMappings, "ThirdPartyRef", upb)], 510, verbose);
                                newLine.InvoiceCurrency = safeField(f1[getFieldNbrFromMapping(fieldMappings, "InvoiceCurrency", upb)], 3, verbose);
                                newLine.FundingCurrency = safeField(f1[getFieldNbrFromMapping(fieldMappings, "FundingCurrency", upb)], 3, verbose);
                                newLine.PaymentCurrency = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PaymentCurrency", upb)], 3, verbose);
                                newLine.ForeignExchangeRate = safeField(f1[getFieldNbrFromMapping(fieldMappings, "ForeignExchangeRate", upb)], 50, verbose);
                                newLine = ccPMtMaint.Lines.Insert(newLine);
                                HasLine = true;
                            }
                        }
                        else
                        {
                            // A line with too few fields is logged and skipped, but the rest of
                            // the file is still staged and saved.
                            CWCCLogEntry.AddLog("createPaymentRecords", "Payment with JobID " + stripJobID(jobid) + " has line w/o required number of fields (" + upb + ") - expected (" + ExFields + ") - payment should be deleted and redownloaded", "E", "CHECK");
                        }
                    }
                    lc++;
                }

                // With no staged line, the header gets count 0 and status "P", whatever the header
                // row said.
                if (HasLine == false)
                {
                    newHeader.PaymentCount = 0;
                    newHeader.Status = "P";
                }
                // The first save persists the header and lines. The raw file is then stored,
                // linked to the header's notes, and saved again so the link is kept.
                ccPMtMaint.Actions.PressSave();
                // save file
                byte[] fileBytes = System.Text.Encoding.UTF8.GetBytes(filedata);
                // The file name uses the full job id as passed in, not the stripped one.
                // CreateVersion adds a new version when a file of that name already exists.
                PX.SM.FileInfo fileInfo = new PX.SM.FileInfo("CCPMT-" + jobid + "-.csv", null, fileBytes);
                UploadFileMaintenance uploadFileMaintenance = PXGraph.CreateInstance<UploadFileMaintenance>();
                uploadFileMaintenance.SaveFile(fileInfo, FileExistsAction.CreateVersion);
                PXNoteAttribute.SetFileNotes(ccPMtMaint.Payment.Cache, newHeader, fileInfo.UID.Value);
                ccPMtMaint.Actions.PressSave();
                return newHeader;
            }
            catch (Exception ex)
            {
                CWCCLogEntry.AddLog("createPaymentRecords", "JobID " + stripJobID(jobid) + " " + ex.Message, "E", "CHECK");
                return null;
            }
        }
        /// <summary>
        /// Stages one AP bill file as a CWCCBill with CWCCBillLines and returns the saved header,
        /// or null after logging, following the same path as createPaymentRecords. It differs in
        /// four ways. The first line is skipped, not parsed. A data line must have exactly
        /// ExpectedFieldCount+1 fields, and other lines are dropped without a log. Account and
        /// subaccount pass through cross-references. Each line gets a financial period from its
        /// invoice date.
        /// </summary>
        public virtual CWCCBill createBillRecords(string filedata, string extractid, string jobid)
        {
            try
            {
                bool? verbose = false;
                CWCCBillMaint ccBillMaint = PXGraph.CreateInstance<CWCCBillMaint>();
                // One APInvoiceEntry graph is created per file and reused for every line when
                // periods come from the screen; getPeriodFromDateUsingGraph clears it before each
                // use.
                APInvoiceEntry aPInvoiceEntry = PXGraph.CreateInstance<APInvoiceEntry>();
                Dictionary<string, int?> fieldMappings = new Dictionary<string, int?>();
                foreach (PXResult<CWCCExtractFieldMaps> result in ccBillMaint.FieldMaps.Select())
                {
                    var map = (CWCCExtractFieldMaps)result;
                    fieldMappings.Add(map.AcuFieldName, map.FileFieldNbr);
                }
                ccBillMaint.ExtractMap.Select();
                string delim = ",";
                int? ExFields = 0;
                bool? enablemultibranch = false;
                bool? onlyProcessThoseBranches = false;
                int branchidx = 0;
                bool SkipLine = false;
                bool HasLine = false;
                foreach (PXResult<CWCCCrossRefHdr> pm in SelectFrom<CWCCCrossRefHdr>.Where<CWCCCrossRefHdr.mapType.IsEqual<@P.AsString>>.View.Select(ccBillMaint, "BRANCH"))
                {
                    var header = (CWCCCrossRefHdr)pm;
                    onlyProcessThoseBranches = header.OnlyProcessTheseBranches;
                }
                Dictionary<string, string> branchxref = new Dictionary<string, string>();
                foreach (PXResult<CWCCCrossRefDet> y in SelectFrom<CWCCCrossRefDet>.Where<CWCCCrossRefDet.mapType.IsEqual<@P.AsString>>.View.Select(ccBillMaint, "BRANCH"))
                {
                    var xrefdet = (CWCCCrossRefDet)y;
                    branchxref.Add(xrefdet.Value, xrefdet.MappedValue);
                }
                foreach (PXResult<CWCCExtractMap> pm in ccBillMaint.ExtractMap.Select())
                {
                    var em = (CWCCExtractMap)pm;
                    delim = em.Delimiter ?? ",";
                    ExFields = em.ExpectedFieldCount;
                    enablemultibranch = em.EnableMultiBranch;
                    if (enablemultibranch == true && em.BranchField != null)
                        branchidx = (int)em.BranchField;
                }
                verbose = ccBillMaint.SetupRecord.Current.VerboseLogging;
                CWCCBill newHeader = new CWCCBill();
                newHeader.ExtractID = extractid;
                newHeader.JobID = stripJobID(jobid);
                newHeader.DownloadDate = ccBillMaint.Accessinfo.BusinessDate;
                // The header starts as "NP" and is switched to "P" after the loop when no line was
                // staged.
                newHeader.Status = "NP"; //not processed
                newHeader = ccBillMaint.Bill.Current = ccBillMaint.Bill.Insert(newHeader);
                string[] lines = Regex.Split(filedata, System.Environment.NewLine);
                int lc = 1;
                foreach (string line in lines)
                {
                    if (lc != 1 && line.Length > 100)
                    {
                        string cleaned = cleanLine(line);
                        var f1 = cleaned.Split(Convert.ToChar(delim));
                        var upb = f1.GetUpperBound(0);
                        // Exact match: with ExpectedFieldCount 40, a line must split into 41
                        // fields to be staged.
                        if (upb == ExFields)
                        {
                            CWCCBillLines newLine = new CWCCBillLines();
                            if (enablemultibranch == true)
                            {
                                newLine.Branch = safeField(f1[branchidx], 50, verbose);
                                newLine.Branch = Common.ReturnXrefValue(ccBillMaint, "BRANCH", newLine.Branch);
                                if (newLine.Branch == "")
                                {
                                    SkipLine = true; //branch xref didnt match - skip line
                                }
                                else
                                {
                                    SkipLine = false;
                                }
                            }
                            if (SkipLine == false)
                            {
                                newLine.ExtractID = newHeader.ExtractID;
                                newLine.Jobid = newHeader.JobID;
                                newLine.Status = "NP";
                                newLine = ccBillMaint.Lines.Insert(newLine);
                                DateTime dtBatchDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "BatchDate", upb)], out dtBatchDate))
                                {
                                    newLine.BatchDate = dtBatchDate;
                                }
                                else
                                {
                                    newLine.BatchDate = dtBatchDate;
                                }
                                newLine.VendorName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorName", upb)], 100, verbose);
                                newLine.VendorCode = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorCode", upb)], 50, verbose);
                                newLine.VendorCode = Common.ReturnXrefValue(ccBillMaint, "VENDOR", newLine.VendorCode);
                                newLine.VendorRemitAddr1 = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorRemitAddr1", upb)], 100, verbose);
                                newLine.VendorRemitAddr2 = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorRemitAddr2", upb)], 100, verbose);
                                newLine.VendorRemitAddr3 = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorRemitAddr3", upb)], 100, verbose);
                                newLine.VendorRemitToCity = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorRemitToCity", upb)], 100, verbose);
                                newLine.VendorRemitToState = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorRemitToState", upb)], 10, verbose);
                                newLine.VendorRemitToZip = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorRemitToZip", upb)], 20, verbose);
                                newLine.VendorRemitToCountry = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorRemitToCountry", upb)], 20, verbose);
                                newLine.VendorRemitToTaxID = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorRemitToTaxID", upb)], 20, verbose);
                                newLine.RequestKey = safeField(f1[getFieldNbrFromMapping(fieldMappings, "RequestKey", upb)], 10, verbose);
                                newLine.PaymentMethodType = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PaymentMethodType", upb)], 50, verbose);
                                DateTime dtInvoiceReceivedDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "InvoiceReceivedDate", upb)], out dtInvoiceReceivedDate))
                                {
                                    newLine.InvoiceReceivedDate = dtInvoiceReceivedDate;
                                }
                                else
                                {
                                    newLine.InvoiceReceivedDate = dtInvoiceReceivedDate;
                                }
                                newLine.RequestID = safeField(f1[getFieldNbrFromMapping(fieldMappings, "RequestID", upb)], 50, verbose);
                                newLine.Title = safeField(f1[getFieldNbrFromMapping(fieldMappings, "Title", upb)], 100, verbose);
                                newLine.VendorInvoiceNbr = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorInvoiceNbr", upb)], 50, verbose);
                                DateTime dtInvoiceDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "InvoiceDate", upb)], out dtInvoiceDate))
                                {
                                    newLine.InvoiceDate = dtInvoiceDate;
                                    newLine.Period = "";
                                    // GetPeriodFrom chooses how the period is derived. "SCREEN"
                                    // lets an AP invoice graph compute FinPeriodID, "DATE" builds
                                    // the year plus a two-digit month, and any other value leaves
                                    // the period empty.
                                    if (ccBillMaint.SetupRecord.Current.GetPeriodFrom == "SCREEN")
                                        newLine.Period = getPeriodFromDateUsingGraph(aPInvoiceEntry, dtInvoiceDate);
                                    if (ccBillMaint.SetupRecord.Current.GetPeriodFrom == "DATE")
                                        newLine.Period = getPeriodFromDate(dtInvoiceDate);
                                }
                                else
                                {
                                    newLine.InvoiceDate = dtInvoiceDate;
                                    newLine.Period = "";
                                }
                                DateTime SubmitDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "SubmitDate", upb)], out SubmitDate))
                                {
                                    newLine.SubmitDate = SubmitDate;
                                }
                                else
                                {
                                    newLine.SubmitDate = SubmitDate;
                                }
                                // Amounts and quantities stay as text cut to a fixed length; no
                                // numeric parsing happens here.
                                newLine.InvoiceAmount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "InvoiceAmount", upb)], 50, verbose);
                                newLine.TotalAmount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "TotalAmount", upb)], 50, verbose);
                                newLine.TotalApprovedAmount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "TotalApprovedAmount", upb)], 50, verbose);
                                newLine.RequestShippingAmount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "RequestShippingAmount", upb)], 50, verbose);
                                newLine.RequestTaxAmount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "RequestTaxAmount", upb)], 50, verbose);
                                DateTime dtPaymentDueDate;
                                if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "PaymentDueDate", upb)], out dtPaymentDueDate))
                                {
                                    newLine.PaymentDueDate = dtPaymentDueDate;
                                }
                                else
                                {
                                    newLine.PaymentDueDate = dtPaymentDueDate;
                                }
                                newLine.RequestedCurrency = safeField(f1[getFieldNbrFromMapping(fieldMappings, "RequestedCurrency", upb)], 10, verbose);
                                newLine.LineExpenseTypeCode = safeField(f1[getFieldNbrFromMapping(fieldMappings, "LineExpenseTypeCode", upb)], 50, verbose);
                                newLine.LineItemSequenceOrder = safeField(f1[getFieldNbrFromMapping(fieldMappings, "LineItemSequenceOrder", upb)], 10, verbose);
                                newLine.LineItemQuantity = safeField(f1[getFieldNbrFromMapping(fieldMappings, "LineItemQuantity", upb)], 50, verbose);
                                newLine.LineItemDescription = safeField(f1[getFieldNbrFromMapping(fieldMappings, "LineItemDescription", upb)], 200, verbose);
                                newLine.LineItemUnitPrice = safeField(f1[getFieldNbrFromMapping(fieldMappings, "LineItemUnitPrice", upb)], 50, verbose);
                                newLine.LineItemTotal = safeField(f1[getFieldNbrFromMapping(fieldMappings, "LineItemTotal", upb)], 50, verbose);
                                newLine.LineItemTax = safeField(f1[getFieldNbrFromMapping(fieldMappings, "LineItemTax", upb)], 50, verbose);
                                newLine.JournalAccountCode = safeField(f1[getFieldNbrFromMapping(fieldMappings, "JournalAccountCode", upb)], 20, verbose);
                                // The account code is cut to 20 characters and then passed through
                                // the ACCOUNT cross-reference, and the subaccount below goes
                                // through SUBACCOUNT in the same way.
                                newLine.JournalAccountCode = Common.ReturnXrefValue(ccBillMaint, "ACCOUNT", newLine.JournalAccountCode);
                                newLine.JournalAmount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "JournalAmount", upb)], 50, verbose);
                                newLine.JournalGrossAmount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "JournalGrossAmount", upb)], 50, verbose);
                                newLine.Drcr = safeField(f1[getFieldNbrFromMapping(fieldMappings, "DRCR", upb)], 10, verbose);
                                newLine.EmployeeID = safeField(f1[getFieldNbrFromMapping(fieldMappings, "EmployeeID", upb)], 50, verbose);
                                newLine.EmployeeFirstName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "EmployeeFirstName", upb)], 50, verbose);
                                newLine.EmployeeLastName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "EmployeeLastName", upb)], 50, verbose);
                                newLine.SubAccount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "SubAccount", upb)], 50, verbose);
                                newLine.SubAccount = Common.ReturnXrefValue(ccBillMaint, "SUBACCOUNT", newLine.SubAccount);
                                newLine.CustomApproval = safeField(f1[getFieldNbrFromMapping(fieldMappings, "CustomApproval", upb)], 50, verbose);
                                newLine.Project = safeField(f1[getFieldNbrFromMapping(fieldMappings, "Project", upb)], 30, verbose);
                                newLine.ProjectTask = safeField(f1[getFieldNbrFromMapping(fieldMappings, "ProjectTask", upb)], 30, verbose);
                                newLine = ccBillMaint.Lines.Insert(newLine);
                                HasLine = true;
                            }
                        }
                    }
                    lc++;
                }
                if (HasLine == false) newHeader.Status = "P"; //never inserted a line no more work to do
                ccBillMaint.Actions.PressSave();
                // The raw file is attached under a CCBILL- name built from the full job id, with
                // the same save, link and save-again order as for payments.
                byte[] fileBytes = System.Text.Encoding.UTF8.GetBytes(filedata);
                PX.SM.FileInfo fileInfo = new PX.SM.FileInfo("CCBILL-" + jobid + "-.csv", null, fileBytes);
                UploadFileMaintenance uploadFileMaintenance = PXGraph.CreateInstance<UploadFileMaintenance>();
                uploadFileMaintenance.SaveFile(fileInfo, FileExistsAction.CreateVersion);
                PXNoteAttribute.SetFileNotes(ccBillMaint.Bill.Cache, newHeader, fileInfo.UID.Value);
                ccBillMaint.Actions.PressSave();
                return newHeader;
            }
            catch (Exception ex)
            {
                CWCCLogEntry.AddLog("createBillRecords", "JobID " + stripJobID(jobid) + " " + ex.Message, "E", "APBILL");
                return null;
            }
        }

        /// <summary>
        /// Builds the year followed by a zero-padded month, so a March date gives the year then
        /// "03", which is six characters for a four-digit year. It uses the calendar month;
        /// getPeriodFromDateUsingGraph is the graph-driven alternative.
        /// </summary>
        private string getPeriodFromDate(DateTime thisdate)
        {
            string retValue = "";
            retValue = thisdate.Year.ToString() + thisdate.Month.ToString("d2");
            return retValue;
        }

        /// <summary>
        /// Derives a financial period by inserting an AP invoice into the graph's cache, setting
        /// its date, and reading FinPeriodID after Update; the invoice is never saved here. Any
        /// exception is logged under APBILL and gives an empty period.
        /// </summary>
        private string getPeriodFromDateUsingGraph(APInvoiceEntry graph, DateTime thisdate)
        {
            string retValue = "";
            // Clear drops the invoice inserted by the previous call, so each date is set on a
            // fresh document.
            graph.Clear();
            try
            {
                APInvoice newInvoice = graph.Document.Insert();
                newInvoice.DocDate = thisdate;
                newInvoice = graph.Document.Update(newInvoice);
                retValue = newInvoice.FinPeriodID;
            }
            catch (Exception ex)
            {
                CWCCLogEntry.AddLog("getPeriodFromDateUsingGraph", "Date " + thisdate.ToString() + " " + ex.Message, "E", "APBILL");
                retValue = "";
            }
            return retValue;
        }

        /// <summary>
        /// Stages one expense file as a CWCCExpense with CWCCExpenseLines and returns the saved
        /// header, or null after logging. It skips the first line and keeps only lines longer than
        /// 100 characters that split into exactly ExpectedFieldCount+1 fields, logging each other
        /// long line with its counter. There is no branch or cross-reference handling here, and the
        /// header keeps "NP" even when no line was staged.
        /// </summary>
        public virtual CWCCExpense createExpenseRecords(string filedata, string extractid, string jobid)
        {
            try
            {
                bool? verbose = false;
                CWCCExpenseMaint ccExpMaint = PXGraph.CreateInstance<CWCCExpenseMaint>();
                Dictionary<string, int?> fieldMappings = new Dictionary<string, int?>();
                foreach (PXResult<CWCCExtractFieldMaps> result in ccExpMaint.FieldMaps.Select())
                {
                    var map = (CWCCExtractFieldMaps)result;
                    fieldMappings.Add(map.AcuFieldName, map.FileFieldNbr);
                }
                string delim = ",";
                int? ExFields = 0;
                // Each map row overwrites the delimiter and field count, so the last row read
                // wins; a null Delimiter falls back to a comma.
                foreach (PXResult<CWCCExtractMap> pm in ccExpMaint.ExtractMap.Select())
                {
                    var em = (CWCCExtractMap)pm;
                    delim = em.Delimiter ?? ",";
                    ExFields = em.ExpectedFieldCount;
                }
                verbose = ccExpMaint.SetupRecord.Current.VerboseLogging;
                CWCCExpense newHeader = new CWCCExpense();
                newHeader.ExtractID = extractid;
                newHeader.JobID = stripJobID(jobid);
                newHeader.DownloadDate = ccExpMaint.Accessinfo.BusinessDate;
                newHeader.Status = "NP"; //not processed
                newHeader = ccExpMaint.Expense.Current = ccExpMaint.Expense.Insert(newHeader);
                string[] lines = Regex.Split(filedata, System.Environment.NewLine);
                int lc = 1;
                foreach (string line in lines)
                {
                    if (lc != 1 && line.Length > 100)
                    {
                        // cleanLine blanks only commas inside quotes, so with another delimiter a
                        // quoted delimiter character still splits the field.
                        string cleaned = cleanLine(line);
                        // The delimiter is escaped, so one with regex meaning, such as "|", splits
                        // literally.
                        var f1 = Regex.Split(cleaned, Regex.Escape(delim));
                        var upb = f1.GetUpperBound(0);
                        // The same exact count as for bills: upb must equal ExpectedFieldCount.
                        if (upb == ExFields)
                        {
                            CWCCExpenseLines newLine = new CWCCExpenseLines();
                            newLine.ExtractID = newHeader.ExtractID;
                            newLine.Jobid = newHeader.JobID;
                            newLine.Status = "NP";
                            newLine = ccExpMaint.Lines.Insert(newLine);
                            newLine.EmployeeID = safeField(f1[getFieldNbrFromMapping(fieldMappings, "EmployeeID", upb)], 50, verbose);
                            newLine.EmployeeLastName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "EmployeeLastName", upb)], 50, verbose);
                            newLine.EmployeeFirstName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "EmployeeFirstName", upb)], 50, verbose);
                            newLine.ReportID = safeField(f1[getFieldNbrFromMapping(fieldMappings, "ReportID", upb)], 100, verbose);
                            newLine.Currency = safeField(f1[getFieldNbrFromMapping(fieldMappings, "Currency", upb)], 10, verbose);
                            DateTime dtReportSubmitDate;
                            if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "ReportSubmitDate", upb)], out dtReportSubmitDate))
                            {
                                newLine.ReportSubmitDate = dtReportSubmitDate;
                            }
                            else
                            {
                                newLine.ReportSubmitDate = dtReportSubmitDate;
                            }
                            DateTime dtReportPaymentDate;
                            if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "ReportPaymentDate", upb)], out dtReportPaymentDate))
                            {
                                newLine.ReportPaymentDate = dtReportPaymentDate;
                            }
                            else
                            {
                                newLine.ReportPaymentDate = dtReportPaymentDate;
                            }
                            newLine.ReportName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "ReportName", upb)], 150, verbose);
                            newLine.ExpenseType = safeField(f1[getFieldNbrFromMapping(fieldMappings, "ExpenseType", upb)], 100, verbose);
                            DateTime dtTransactionDate;
                            if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "TransactionDate", upb)], out dtTransactionDate))
                            {
                                newLine.TransactionDate = dtTransactionDate;
                            }
                            else
                            {
                                newLine.TransactionDate = dtTransactionDate;
                            }
                            newLine.IsPersonal = safeField(f1[getFieldNbrFromMapping(fieldMappings, "IsPersonal", upb)], 1, verbose);
                            newLine.TranDescription = safeField(f1[getFieldNbrFromMapping(fieldMappings, "TranDescription", upb)], 200, verbose);
                            newLine.VendorName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorName", upb)], 100, verbose);
                            newLine.VendorDescription = safeField(f1[getFieldNbrFromMapping(fieldMappings, "VendorDescription", upb)], 100, verbose);
                            newLine.PaymentCode = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PaymentCode", upb)], 50, verbose);
                            newLine.PaymentReimbursementType = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PaymentReimbursementType", upb)], 10, verbose);
                            newLine.BilledCCAccountNumber = safeField(f1[getFieldNbrFromMapping(fieldMappings, "BilledCCAccountNumber", upb)], 50, verbose);
                            newLine.JournalPayorPayCodeName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "JournalPayorPayCodeName", upb)], 100, verbose);
                            newLine.JournalPayeePayTypeName = safeField(f1[getFieldNbrFromMapping(fieldMappings, "JournalPayeePayTypeName", upb)], 100, verbose);
                            newLine.JournalAmount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "JournalAmount", upb)], 50, verbose);
                            newLine.JournalAccountCode = safeField(f1[getFieldNbrFromMapping(fieldMappings, "JournalAccountCode", upb)], 50, verbose);
                            newLine.JournalDRCR = safeField(f1[getFieldNbrFromMapping(fieldMappings, "JournalDRCR", upb)], 2, verbose);
                            newLine.PayDemandCompanyCashAccount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PayDemandCompanyCashAccount", upb)], 100, verbose);
                            newLine.PayDemandCompanyLiabilityAccount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "PayDemandCompanyLiabilityAccount", upb)], 100, verbose);
                            DateTime dtEstPaymentDate;
                            if (DateTime.TryParse(f1[getFieldNbrFromMapping(fieldMappings, "EstPaymentDate", upb)], out dtEstPaymentDate))
                            {
                                newLine.EstPaymentDate = dtEstPaymentDate;
                            }
                            else
                            {
                                newLine.EstPaymentDate = dtEstPaymentDate;
                            }
                            newLine.SubAccount = safeField(f1[getFieldNbrFromMapping(fieldMappings, "SubAccount", upb)], 50, verbose);
                            newLine.CustomApproval = safeField(f1[getFieldNbrFromMapping(fieldMappings, "CustomApproval", upb)], 100, verbose);
                            newLine.Project = safeField(f1[getFieldNbrFromMapping(fieldMappings, "Project", upb)], 30, verbose);
                            newLine.ProjectTask = safeField(f1[getFieldNbrFromMapping(fieldMappings, "ProjectTask", upb)], 30, verbose);
                            newLine = ccExpMaint.Lines.Insert(newLine);
                        }
                        else
                        {
                            // The reported counter starts at 1 for the header row, and the message
                            // refers to the file attached after the save.
                            CWCCLogEntry.AddLog("createExpenseRecords", "JobID " + stripJobID(jobid) + " Line " + lc.ToString() + "Issue with Concur data - Expected " + ExFields + " fields - please check attached file.", "E", "EXPENSE");
                        }
                    }
                    lc++;
                }
                // The first save persists the header and lines; the raw file is then stored under
                // a CCEXP- name, linked to the header's notes, and saved again so the link is
                // kept.
                ccExpMaint.Actions.PressSave();
                byte[] fileBytes = System.Text.Encoding.UTF8.GetBytes(filedata);
                PX.SM.FileInfo fileInfo = new PX.SM.FileInfo("CCEXP-" + jobid + "-.csv", null, fileBytes);
                UploadFileMaintenance uploadFileMaintenance = PXGraph.CreateInstance<UploadFileMaintenance>();
                uploadFileMaintenance.SaveFile(fileInfo, FileExistsAction.CreateVersion);
                PXNoteAttribute.SetFileNotes(ccExpMaint.Expense.Cache, newHeader, fileInfo.UID.Value);
                ccExpMaint.Actions.PressSave();
                return newHeader;
            }
            catch (Exception ex)
            {
                CWCCLogEntry.AddLog("createExpenseRecords", "JobID " + stripJobID(jobid) + " " + ex.Message, "E", "EXPENSE");
                return null;
            }
        }

        /// <summary>
        /// Builds the vendor payload by string concatenation from the active vendor maps, each
        /// value escaped for JSON. A constant value on a map takes precedence over the mapped ERP
        /// field. A missing address, terms or location blocks the vendor and returns an empty
        /// string, which the caller skips.
        /// A missing primary contact only logs, and the contact fields then come out empty.
        /// </summary>
        public virtual string createVendorJSON(Vendor vendor)
        {
            bool blocked = false;
            // The body is a one-element "Vendor" array, and each active map appends one
            // "ConcurField": "value" pair followed by a comma and a newline.
            string body = "{\n" + "\"Vendor\":[{\n";
            VendorMaint graphVendMaint = PXGraph.CreateInstance<VendorMaint>();
            // The vendor row is reloaded as the graph's current account, so the default address
            // and location extension views below select this vendor's records.
            graphVendMaint.BAccount.Current = SelectFrom<VendorR>.Where<VendorR.bAccountID.IsEqual<@P.AsInt>>.View.Select(graphVendMaint, ((BAccount)vendor).BAccountID);
            Address vMainAddr = null;
            var gx = graphVendMaint.GetExtension<VendorMaint.DefContactAddressExt>();
            gx.DefAddress.Current = gx.DefAddress.Select();

            if (gx.DefAddress.Current != null) { vMainAddr = gx.DefAddress.Current; }
            if (vMainAddr == null || vMainAddr.AddressID == null)
            {
                CWCCLogEntry.AddLog("createVendorJSON", "Address record not found - cant synch vendor: " + ((BAccount)vendor).AcctCD, "E", "VENDSYNCH");
                blocked = true; //missing address record means cant synch
            }
            Terms terms = Terms.PK.Find(graphVendMaint, vendor.TermsID);
            if (terms == null || terms.TermsID == null)
            {
                CWCCLogEntry.AddLog("createVendorJSON", "Terms record not found - cant synch vendor: " + ((BAccount)vendor).AcctCD, "E", "VENDSYNCH");
                blocked = true;
            }
            var gl = graphVendMaint.GetExtension<VendorMaint.DefLocationExt>();
            PX.Objects.CR.Standalone.Location location = gl.DefLocation.SelectSingle();
            // The standalone default location supplies only the keys; the full Location record is
            // loaded by them for the payment method, tax id and ship terms.
            Location vendorMainLocation = Location.PK.Find(graphVendMaint, location?.BAccountID, location?.LocationID);
            if (vendorMainLocation == null || vendorMainLocation.LocationID == null)
            {
                CWCCLogEntry.AddLog("createVendorJSON", "Location record not found - cant synch vendor: " + ((BAccount)vendor).AcctCD, "E", "VENDSYNCH");
                blocked = true;
            }
            Contact vendorMainContact = Contact.PK.Find(graphVendMaint, ((BAccount)vendor).PrimaryContactID);
            if (vendorMainContact == null || vendorMainContact.ContactID == null)
            {
                CWCCLogEntry.AddLog("createVendorJSON", "Primary Contact record not found" + ((BAccount)vendor).AcctCD, "I", "VENDSYNCH");
            }
            if (blocked == false)
            {
                // Pairs follow the select order of the active maps. Only the values go through
                // JavaScriptStringEncode; each ConcurField is written as stored.
                foreach (PXResult<CWCCVendorMap> result in SelectFrom<CWCCVendorMap>.Where<CWCCVendorMap.active.IsEqual<True>>.View.Select(graphVendMaint))
                {
                    var map = (CWCCVendorMap)result;
                    if (string.IsNullOrEmpty(map.ConstantValue))
                    {
                        body = body + "\"" + map.ConcurField + "\": \"" + HttpUtility.JavaScriptStringEncode(GetVendorFieldValue(map.AcuField, vMainAddr, vendor, vendorMainContact, vendorMainLocation, terms)) + "\",\n";
                    }
                    else
                    {
                        body = body + "\"" + map.ConcurField + "\": \"" + HttpUtility.JavaScriptStringEncode(map.ConstantValue) + "\",\n";
                    }
                }
                // Cutting at the last comma drops the trailing comma and newline of the final
                // pair, so two maps give {\n"Vendor":[{\n"A": "x",\n"B": "y"}]\n}.
                body = body.Substring(0, body.LastIndexOf(','));
                body = body + "}]\n}";
            }
            else
            {
                body = "";
            }
            return body;
        }

        /// <summary>
        /// Returns the ERP value for one map's AcuField, matched without regard to case through
        /// ToUpper; a name not listed gives an empty string. Address, location and terms are read
        /// without null checks, and createVendorJSON reaches this only after finding all three.
        /// </summary>
        public virtual string GetVendorFieldValue(string acuField, Address addr, Vendor vendor, Contact contact, Location location, Terms terms)
        {
            bool noContact = false;
            string returnValue = "";
            // Without a contact, the contact cases below return empty strings.
            if (contact == null) noContact = true;
            switch (acuField.ToUpper())
            {
                case "ADDRESSLINE1":
                    returnValue = addr.AddressLine1;
                    break;
                case "ADDRESSLINE2":
                    returnValue = addr.AddressLine2;
                    break;
                case "CITY":
                    returnValue = addr.City;
                    break;
                case "COUNTRYID":
                    returnValue = addr.CountryID;
                    break;
                case "EMAIL":
                    returnValue = noContact ? "" : contact.EMail;
                    break;
                case "FIRSTNAME":
                    returnValue = noContact ? "" : contact.FirstName;
                    break;
                case "LASTNAME":
                    returnValue = noContact ? "" : contact.LastName;
                    break;
                case "PHONE1":
                    returnValue = noContact ? "" : contact.Phone1;
                    break;
                case "POSTALCODE":
                    returnValue = addr.PostalCode;
                    break;
                case "STATE":
                    returnValue = addr.State;
                    break;
                case "VENDORCD":
                    // Account code and name are trimmed of padding; the other values go out as
                    // stored.
                    returnValue = ((BAccount)vendor).AcctCD.Trim();
                    break;
                case "ACCTNAME":
                    returnValue = ((BAccount)vendor).AcctName.Trim();
                    break;
                case "CURRENCY":
                    returnValue = ((BAccount)vendor).CuryID;
                    break;
                case "PAYMENTMETHODTYPE":
                    returnValue = location.PaymentMethodID;
                    break;
                case "TAXREGISTRATIONID":
                    returnValue = location.TaxRegistrationID;
                    break;
                case "TERMSIDDAYS":
                    // The terms discount days and percent are sent as text through ToString.
                    returnValue = terms.DayDisc.ToString();
                    break;
                case "TERMSIDPCT":
                    returnValue = terms.DiscPercent.ToString();
                    break;
                case "VSHIPTERMSID":
                    returnValue = location.VShipTermsID;
                    break;

            }
            return returnValue;
        }

        /// <summary>
        /// Stamps the vendor's last-synch time with PXDatabase.Update, directly in the database and
        /// outside any graph cache, so no graph save is needed. Both restrict clauses form the
        /// WHERE: the vendor's BAccountID, and usrCWCCDFromConcur equal to false. A vendor with
        /// that flag set is therefore not stamped, and ProcessVendors keeps sending it as an
        /// insert.
        /// </summary>
        protected static void UpdateSynchInfo(Vendor vendor)
        {
            PXDatabase.Update<BAccount>(
                     new PXDataFieldAssign<CWCCBAccountExt.usrCWCCLastSynch>(PXDbType.DateTime, PX.Common.PXTimeZoneInfo.Now),
                     new PXDataFieldRestrict<CWCCBAccountExt.usrCWCCDFromConcur>(PXDbType.Bit, false),
                     new PXDataFieldRestrict<BAccount.bAccountID>(PXDbType.Int, ((BAccount)vendor).BAccountID));
        }

    }
}
