/*
 * Uploads changed entities to "/sync/updates" and writes server-assigned ids and modification
 * times back into them. UploadEntities serializes every entity into one sync document, then either
 * stages locally or posts the document and applies the reply. Response elements are matched to
 * entities by position, so the reply must list its results in the order the entities were sent.
 * The constructor token supplies the upload URL and the HTTP settings, while the token passed to
 * UploadEntities decides staging and the read-only check.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Properties = valtaZo.PAMS.DataAccess.Properties;

namespace valtaZo.PAMS.DataAccess.Sync
{
    /// <summary>
    /// Object which handles the communication when updating entities
    /// (Uploading entities).
    /// Usage of this object is: (entities is a array with IUpdateable objects)
    /// var context = new SyncUpdates(token);
    /// context.UploadEntities(entities, token);
    /// After the UploadEntities the context will handle converting a response from the server for you,
    /// meaning the id for new entities will be updated.
    /// </summary>
    internal sealed class SyncUpdates
    {
        private readonly SessionToken _token;
        private readonly string _uploadEntityUrl;

        #region Constructors
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="token">The token for the current session with PAMS</param>
        public SyncUpdates(SessionToken token)
        {
            _token = token;
            _uploadEntityUrl = string.Format("{0}://{1}:{2}{3}/sync/updates",
                token.Protocol,
                token.HostName,
                token.Port,
                token.SitePrefix);
        }
        #endregion

        #region Public methods
        public void UploadEntities(IUpdateable[] dtos, SessionToken token)
        {
            // The message is built and traced even in staging mode, where it is never sent.
            string message = CreateMessage(dtos);
            Trace.WriteLine("Message to " + _uploadEntityUrl + " :\n" + message);
            // Staging makes no request. IsReadOnly is checked only on the live branch.
            if( token.Staging )
            {
                ApplyStagedResponseToEntities(dtos, token);
            }
            else
            {
                if (token.IsReadOnly) throw new InvalidOperationException("Token is read only");
                string response = SendMessage(message);
                Trace.WriteLine("Response from " + _uploadEntityUrl + ":\n" + response);
                ApplyResponseToEntities(dtos, response);
            }
        }

        /// <summary>
        /// NA - 30349 - Offline staging, iVisor returns fake id for new entities.
        /// </summary>
        /// <param name="dtos"></param>
        /// <param name="token"></param>
        private static void ApplyStagedResponseToEntities(IUpdateable[] dtos, SessionToken token)
        {
            // Only entities with Id 0 get a fake id from the token's sequence. Every modifiable or
            // list entity, new or not, gets the current UTC time as its last-modified time.
            // Entities of neither base type are left untouched.
            foreach (IUpdateable dto in dtos)
            {
                if (dto is ModifiableDataEntityBase)
                {
                    ModifiableDataEntityBase modifiableEntity = dto as ModifiableDataEntityBase;
                    if (modifiableEntity.Id == 0)
                    {
                        modifiableEntity.Id = token.GetNextFakeStagingId();
                    }
                    modifiableEntity.UtcLastModified = DateTime.UtcNow;
                }
                else if (dto is ListEntityBase)
                {
                    ListEntityBase masterEntity = dto as ListEntityBase;
                    if (masterEntity.Id == 0)
                    {
                        masterEntity.Id = (int) token.GetNextFakeStagingId();
                    }
                    masterEntity.UtcLastModified = DateTime.UtcNow;
                }
            }   
        }

        /// <summary>
        /// The nth child of the response root belongs to dtos[n], and the root's own name is not
        /// checked. Example: for dtos [a, b] and children &lt;x id="5"/&gt; and &lt;y
        /// error="bad"/&gt;, a gets Id 5 and a null modified time, then a DataAccessException is
        /// thrown at b. Entities before the failing element therefore stay updated.
        /// </summary>
        private static void ApplyResponseToEntities(IUpdateable[] dtos, string response)
        {
            XElement root = XElement.Parse(response);
            int index = 0;
            foreach (XElement xelm in root.Elements())
            {
                if (xelm != null && xelm.Attribute("error") != null)
                    throw new DataAccessException("The server responded with the error: \"" + xelm.Attribute("error").Value + "\"");
                // A TextMessage takes its sent date and status from the reply. A missing sentdate
                // becomes null, but the int conversion throws if the status attribute is missing.
                // The id handling below still runs for a TextMessage.
                if (xelm != null && dtos[index] is TextMessage)
                {
                    TextMessage textMessage = dtos[index] as TextMessage;
                    textMessage.UtcSentDate = (DateTime?) xelm.Attribute("sentdate");
                    textMessage.Status = (TextMessageStatus) (int) (xelm.Attribute("status"));
                }
                // An element without an id leaves the entity's Id and time unchanged.
                // ModifiableDataEntityBase ids are read as long and MasterEntityBase ids as int; a
                // missing modified attribute sets the time to null.
                if (xelm != null && xelm.Attribute("id") != null)
                {
                    if (dtos[index] is ModifiableDataEntityBase)
                    {
                        ModifiableDataEntityBase modifiableEntity = dtos[index] as ModifiableDataEntityBase;
                        modifiableEntity.Id = (long) xelm.Attribute("id");
                        modifiableEntity.UtcLastModified = (DateTime?) xelm.Attribute("modified");
                    }
                    else if (dtos[index] is MasterEntityBase)
                    {
                        MasterEntityBase masterEntity = dtos[index] as MasterEntityBase;
                        masterEntity.Id = (int)(xelm.Attribute("id"));
                        masterEntity.UtcLastModified = (DateTime?)xelm.Attribute("modified");
                    }
                }
                index++;
            }            
        }
        #endregion Public methods

        #region Private methods        
        private string CreateMessage(IUpdateable[] dtos)
        {
            // XDocument.ToString omits the declaration, so the declaration is written as its own
            // line first. Each entity becomes one child of the "sync" root in array order, which
            // ApplyResponseToEntities relies on.
            XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                new XElement("sync", from dto in dtos select CreateXElement(dto)));

            StringBuilder message = new StringBuilder();

            message.AppendLine(document.Declaration.ToString());
            message.AppendLine(document.ToString());

            return message.ToString();
        }
        
        private string SendMessage(string message)
        {
            // UTF-8 matches the encoding named in the declaration. UploadString posts the message
            // and returns the response body as a string.
            using (var webClient = new WebClientEx(_token, "text/xml") { Encoding = Encoding.UTF8 })
            {
                webClient.Headers.Add("From", Environment.UserName + "@" + Environment.MachineName);

                return webClient.UploadString(_uploadEntityUrl, message);
            }
        }

        private XElement CreateXElement(IUpdateable dto)
        {
            // The element starts with a placeholder name, and the entity's ToSyncXElement writes
            // its own content into it.
            SyncXElement element = new SyncXElement();
            dto.ToSyncXElement(element);
            return element;
        }
        #endregion Private methods
    }
}
