/*
 * Holds one MIME attachment of a secured message and moves its bytes between three temporary
 * storages. Processed storage holds the transfer-encoded bytes and is filled from the source
 * stream or by Decrypt. Raw storage keeps the encrypted bytes once Decrypt has run. Content
 * storage holds the decoded body, which Decode fills from processed storage and Encode turns back
 * into it. ComputeDigest builds the headers, takes the signed content (canonicalized when the type
 * is XML) and hashes it, feeding the headers first under the complete-signature transform.
 * Initialize should run before any storage is created, because each storage takes its location
 * from the temp path.
 */
using System;

namespace QuickBooks.Net
{
    /// <summary>
    /// Header values are kept as ByteString fields and copied out through Get methods that fill a
    /// caller-supplied ByteString, so callers never hold the internal instances.
    /// </summary>
    internal sealed class Attachment : MimePart
    {
        /// <summary>
        /// Compared with the transfer-encoding code from AttachmentInfo; Decode, Encode and
        /// BuildHeaders treat every other value, including the initial -1, as binary.
        /// </summary>
        private const int TransferEncodingBase64 = 2;

        private ByteString mDescription = new ByteString ();
        private ByteString mDisposition = new ByteString ();
        private ByteString mContentId = new ByteString ();
        private ByteString mLocation = new ByteString ();
        private ByteString mContentType = new ByteString ();
        private ByteString mName = new ByteString ();
        private ByteString mFileName = new ByteString ();
        private ByteString mSourceValue = new ByteString ();
        /// <summary>
        /// Stays -1 until Load copies a code from AttachmentInfo.
        /// </summary>
        private Int32 mTransferEncoding = -1;
        private ByteString mHashAlgorithm = new ByteString ();
        private ByteString mSignatureTransform = new ByteString ();
        private ByteString mEncryptionType = new ByteString ();
        private Boolean mProcessed = false;
        private ByteString mTempPath = new ByteString ();
        private TempStorage mProcessedStorage = null;
        private TempStorage mRawStorage = null;
        private TempStorage mContentStorage = null;
        private DataStream mSourceStream = null;
        /// <summary>
        /// When false, CloseSourceStream leaves the source stream open for its owner.
        /// </summary>
        private Boolean mOwnsSourceStream = true;
        private DataStream mOutputStream = null;
        private Boolean mDetached = false;
        private Boolean mReadable = true;
        private Boolean mEncrypted = false;
        private ByteString mStorageName = new ByteString ();
        /// <summary>
        /// Cache of the complete header block built by BuildHeaders; SetContentType empties it so
        /// the next build reflects the new type.
        /// </summary>
        private ByteString mHeaderBytes = new ByteString ();
        private Int64 mContentLength = 0;
        private DataStream mResultStream = null;
        private ByteString mContentEncoding = new ByteString ();
        private Boolean mInitialized = false;
        /// <summary>
        /// Decides whether the name and filename parameters in the built Content-Disposition are
        /// wrapped in double quotes.
        /// </summary>
        private Boolean mQuoteParameters = true;

        /// <summary>
        /// The defaults are the content-signature transform, the content-only encryption type and
        /// the sha256 hash name, and each can be changed later through its setter.
        /// </summary>
        public Attachment ()
            : base ()
        {
            SetSignatureTransform (0);
            mEncryptionType.SetText ("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Content-Only");
            mHashAlgorithm.SetText ("sha256");
        }
        /// <summary>
        /// Only the first call has any effect. A non-empty mStorageName gives processed storage
        /// that name under the temp path; otherwise it becomes an anonymous temporary storage.
        /// </summary>
        public void Initialize (
            String tempPath)
        {
            if (!mInitialized)
            {
                mInitialized = true;
                mTempPath.SetText (tempPath);
                if (mStorageName.GetLength () > 0)
                {
                    mProcessedStorage = new TempStorage (mStorageName.ToString ());
                    mProcessedStorage.SetTempPath (mTempPath.GetText ());
                } else
                {
                    mProcessedStorage = new TempStorage (mTempPath.GetText (), "");
                }
            }
        }
        public void GetDescription (
            ByteString description)
        {
            description.Assign (mDescription);
        }
        public void GetDisposition (
            ByteString disposition)
        {
            disposition.Assign (mDisposition);
        }
        public void GetLocation (
            ByteString location)
        {
            location.Assign (mLocation);
        }
        public void GetContentId (
            ByteString contentId)
        {
            contentId.Assign (mContentId);
        }
        public void GetContentType (
            ByteString contentType)
        {
            contentType.Assign (mContentType);
        }
        /// <summary>
        /// Clearing the header cache matters because BuildHeaders returns early while mHeaderBytes
        /// is non-empty, which would keep the old Content-Type.
        /// </summary>
        public void SetContentType (
            String contentType)
        {
            mContentType.SetText (contentType);
            mHeaderBytes.Clear ();
        }
        /// <summary>
        /// Appends to content storage without triggering Decode (decode is false), so body bytes
        /// written here are treated as already decoded.
        /// </summary>
        public void Write (
            Byte[] buffer,
            Int32 offset,
            Int32 count)
        {
            TempStorage storage = GetContentStorage (
                false);
            storage.GetOutputStream ().Write (
                buffer,
                offset,
                count);
        }
        /// <summary>
        /// A null or empty id, as judged by Utility.IsEmpty, matches every attachment. Otherwise
        /// each side without a leading '&lt;' is wrapped in angle brackets and the two are compared
        /// ignoring case, so an own id "part1" matches "&lt;PART1&gt;".
        /// </summary>
        public Boolean MatchesContentId (
            String contentId)
        {
            if (Utility.IsEmpty (
                contentId))
            {
                return true;
            }
            String ownId = mContentId.GetText ();
            if (!ownId.StartsWith ("<", StringComparison.Ordinal))
            {
                ownId = "<" + ownId + ">";
            }
            if (!contentId.StartsWith ("<", StringComparison.Ordinal))
            {
                contentId = "<" + contentId + ">";
            }
            return Utility.EqualsIgnoreCase (
                ownId,
                contentId);
        }
        /// <summary>
        /// Headers are appended in a fixed order (Description, Disposition, Content-ID, Location,
        /// Type), each followed by a line break, and any header whose value is empty is left out.
        /// The order matters because under the complete-signature transform these bytes are hashed.
        /// </summary>
        public void WriteHeaders (
            ByteString headers)
        {
            ByteString description = new ByteString ();
            GetDescription (
                description);
            // The description is encoded before the length check, so the check applies to the
            // encoded text.
            description.SetText (
                HeaderEncoder.Encode (
                    description.GetText ()));
            if (description.GetLength () > 0)
            {
                headers.AppendText ( "Content-Description: ");
                headers.Append (
                    description.GetBytes ());
                headers.Append (
                    LineBreak.Bytes);
            }
            ByteString disposition = new ByteString ();
            GetDisposition (
                disposition);
            if (disposition.GetLength () > 0)
            {
                headers.AppendText ( "Content-Disposition: " );
                headers.Append (
                    disposition.GetBytes ());
                headers.Append (
                    LineBreak.Bytes);
            }
            ByteString contentId = new ByteString ();
            GetContentId (
                contentId);
            if (contentId.GetLength () > 0)
            {
                // Brackets are added only when the id neither starts with '<' nor ends with '>',
                // so "abc" becomes "<abc>" while a half-bracketed "<abc" is written unchanged.
                if (!contentId.StartsWith ("<") && !contentId.EndsWith (">"))
                {
                    ByteString bracketed = new ByteString ();
                    bracketed.AppendText ("<");
                    bracketed.AppendText (contentId.GetText ());
                    bracketed.AppendText (">");
                    contentId.Assign (bracketed);
                }
                headers.AppendText ( "Content-ID: " );
                headers.Append (
                    contentId.GetBytes ());
                headers.Append (
                    LineBreak.Bytes);
            }
            ByteString location = new ByteString ();
            GetLocation (location);
            if (location.GetLength () > 0)
            {
                location.SetText (HeaderEncoder.Encode (location.GetText ()));
                headers.AppendText ( "Content-Location: " );
                headers.Append (location.GetBytes ());
                headers.Append (
                    LineBreak.Bytes);
            }
            ByteString contentType = new ByteString ();
            GetContentType (contentType);
            if (contentType.GetLength () > 0)
            {
                headers.AppendText ( "Content-Type: ");
                headers.Append (
                    contentType.GetBytes ());
                headers.Append (
                    LineBreak.Bytes);
            }
        }
        public Boolean IsProcessed ()
        {
            Boolean processed = mProcessed;
            return processed;
        }
        public void SetProcessed (Boolean
            processed)
        {
            mProcessed = processed;
        }
        public void SetHashAlgorithm (String
            algorithm)
        {
            mHashAlgorithm.SetText (algorithm);
        }
        public void SetSignatureTransformUri (String
            transform)
        {
            mSignatureTransform.SetText (transform);
        }
        public String GetSignatureTransform ()
        {
            String transform = mSignatureTransform.GetText ();
            return transform;
        }

        /// <summary>
        /// Code 1 selects the complete-signature transform, and 0 or any other value selects the
        /// content-signature transform.
        /// </summary>
        public void SetSignatureTransform (Int32 transform)
        {
            switch (transform)
            {
            case 0:
                mSignatureTransform.SetText ("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Content-Signature-Transform");
                break;
            case 1:
                mSignatureTransform.SetText ("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Complete-Signature-Transform");
                break;
            default:
                mSignatureTransform.SetText ("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Content-Signature-Transform");
                break;
            }
        }
        public void SetEncryptionType (String
            encryptionType)
        {
            mEncryptionType.SetText (encryptionType);
        }
        /// <summary>
        /// Returns an input stream over the bytes to be signed. With refresh, an empty processed
        /// storage is first filled from the source stream. For text/xml or application/xml the
        /// bytes are parsed into document and canonicalized with exclusive C14N. With
        /// separateStorage the canonical text goes to canonicalStorage and processed storage is
        /// left as it was; otherwise processed storage is cleared and replaced by the canonical
        /// text.
        /// </summary>
        public DataStream GetSignedContent (
            Boolean refresh,
            TempStorage canonicalStorage,
            MemoryBuffer document,
            Boolean separateStorage)
        {
            DataStream result = null;
            // GetProcessedStorage creates the storage when needed, so mProcessedStorage is
            // non-null for the IsEmpty check below.
            TempStorage storage = GetProcessedStorage ();
            if (refresh)
            {
                if (GetSourceStream () != null && mProcessedStorage.IsEmpty ())
                {
                    UpdateProcessedStorage ();
                }
            }
            result = storage.GetInputStream ();
            storage.Rewind ();
            // Only an exact, case-insensitive type match counts, so a type carrying parameters
            // such as "text/xml; charset=utf-8" is hashed without canonicalization.
            if (IsXmlContentType (mContentType.GetText ()))
            {
                SecurityHelper.Load (
                    result,
                    document);
                String canonical = SecurityHelper.Canonicalize (document.GetDocument (), "", "http://www.w3.org/2001/10/xml-exc-c14n#", "");
                if (separateStorage)
                {
                    storage.Rewind ();
                    canonicalStorage.Write (
                        Utility.GetBytes (
                            canonical));
                    canonicalStorage.Rewind ();
                    result = canonicalStorage.GetInputStream ();
                } else
                {
                    storage.Clear ();
                    storage.Write (
                        Utility.GetBytes (
                            canonical));
                    storage.Rewind (
                        );
                    result = storage.GetInputStream ();
                }
            }
            return result;
        }
        
        /// <summary>
        /// Returns false instead of throwing when hashing fails. On success digest receives the
        /// hash of the signed content. canonicalDigest is filled only when GetSignedContent loaded
        /// an XML document into the buffer and the caller passed a non-null target.
        /// </summary>
        public Boolean ComputeDigest (
            ByteString digest,
            Boolean refresh,
            ByteString canonicalDigest,
            Boolean separateStorage)
        {
            if (refresh)
            {
                // BuildHeaders also rebuilds the Content-Disposition from name and filename, and
                // WriteHeaders below relies on that value when the complete transform hashes the
                // headers.
                BuildHeaders ();
            }
            // A fresh storage and buffer are made for each call, so GetSignedContent can put
            // canonical output in them without touching earlier results.
            TempStorage canonicalStorage = new TempStorage (mTempPath.GetText (), "");
            MemoryBuffer document = new MemoryBuffer ();
            DataStream content = GetSignedContent (
                refresh,
                canonicalStorage,
                document,
                separateStorage);
            System.Security.Cryptography.HashAlgorithm hash = null, canonicalHash = null;
            try
            {
                hash = HashUtility.CreateHashAlgorithm (
                    mHashAlgorithm.GetText ());
                // The buffer has content only when GetSignedContent treated the attachment as XML,
                // so the second hash is created only in that case.
                if (document.GetLength () > 0)
                {
                    canonicalHash = HashUtility.CreateHashAlgorithm (
                        mHashAlgorithm.GetText ());
                }
                // Under the complete-signature transform the MIME headers and the separator are
                // fed to the hash before the content, so a change to any header changes the
                // digest.
                if (mSignatureTransform.Matches ("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Complete-Signature-Transform"))
                {
                    ByteString headers = new ByteString ();
                    WriteHeaders (headers);
                    Byte[] headerBytes = headers.GetBytes ();
                    hash.TransformBlock (headerBytes, 0, headerBytes.Length, null, 0);
                    hash.TransformBlock (DigestConstants.Separator, 0, DigestConstants.Separator.Length, null, 0);
                    if (canonicalHash != null)
                    {
                        canonicalHash.TransformBlock (headerBytes, 0, headerBytes.Length, null, 0);
                        canonicalHash.TransformBlock (DigestConstants.Separator, 0, DigestConstants.Separator.Length, null, 0);
                    }
                }
            }
            catch (System.Security.Cryptography.CryptographicException)
            {
                return false;
            }

            try
            {
                // Any exception while reading or hashing the content, not only a cryptographic
                // one, makes the method return false.
                hash.ComputeHash(content);
                if (canonicalHash != null)
                {
                    canonicalHash.ComputeHash(document.ToArray ());
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            digest.SetBytes (
                HashUtility.GetHash (
                    hash));
            if (canonicalHash != null && canonicalDigest != null)
            {
                canonicalDigest.SetBytes (
                    HashUtility.GetHash (
                        canonicalHash));
            }
            return true;
        }
        /// <summary>
        /// Content-Location and Content-Description come from the header list by an exact,
        /// case-sensitive name match. When a name repeats, the last occurrence wins because each
        /// match overwrites the field.
        /// </summary>
        public void Load (AttachmentInfo info)
        {
            mContentType.SetText (info.GetContentType ());
            mContentId.SetText (info.GetContentId ());
            mDisposition.SetText (info.GetDisposition ());
            int index = 0;
            while (index < info.GetHeaders ().Count)
            {
                Header header = (Header)info.GetHeaders () [index];
                if (header.GetName ().Equals ("Content-Location"))
                {
                    mLocation.SetText (header.GetValue ());
                }
                else if (header.GetName ().Equals ("Content-Description") )
                {
                    mDescription.SetText (header.GetValue ());
                }
                index++;
            }
            mSourceValue.SetText (info.GetSourceValue ());
            mTransferEncoding = info.GetTransferEncoding ();
            mName.SetText (info.GetName ());
            mFileName.SetText (info.GetFileName ());
        }
        public void GetSourceValue (
            ByteString sourceValue)
        {
            
            sourceValue.Assign (mSourceValue);
        }
        public TempStorage GetProcessedStorage ()
        {
            if ((mProcessedStorage == null))
            {
                mProcessedStorage = new TempStorage (mTempPath.GetText (), "");
            }
            return mProcessedStorage;

        }
        /// <summary>
        /// Reads the source stream through SecurityHelper.Load into memory and writes those bytes
        /// into processed storage. Callers must have created processed storage first, which both
        /// call sites do through GetProcessedStorage.
        /// </summary>
        private void UpdateProcessedStorage ()
        {

            MemoryBuffer document = new MemoryBuffer();
            SecurityHelper.Load(GetSourceStream (), document);
            mProcessedStorage.Write(document.ToArray ());

        }
        private TempStorage GetRawStorage () {

            if ((mRawStorage == null))
            {
                mRawStorage = new TempStorage (mTempPath.GetText (), "");
            }
            return mRawStorage;
        }
        /// <summary>
        /// Fills content storage, which GetContentStorage creates before calling this, by decoding
        /// raw storage when it has bytes and processed storage is empty, and otherwise by decoding
        /// processed storage, filled from the source stream if needed. Base64 input goes through
        /// the codec; any other encoding is copied unchanged in 4096-byte chunks.
        /// </summary>
        private void Decode ()
        {


            DataStream input = null;
            TempStorage rawStorage = GetRawStorage();
            // Raw bytes are decoded only while processed storage is empty: after Decrypt, raw storage
            // holds the encrypted bytes and processed storage the decrypted ones, which are decoded.
            if ((rawStorage.IsEmpty() == false && GetProcessedStorage().IsEmpty()))
            {
                rawStorage.Rewind();
                input = rawStorage.GetInputStream();
            }
            if ((input == null))
            {
                if ((GetSourceStream() != null && GetProcessedStorage ().IsEmpty ()))
                {
                    UpdateProcessedStorage();
                }
                mProcessedStorage.Rewind();
                input = mProcessedStorage.GetInputStream();
            }
            // The output stream is taken before Clear, so it writes into the emptied storage.
            DataStream output = mContentStorage.GetOutputStream ();
            mContentStorage.Clear();
            Base64Codec codec = new Base64Codec(null, new object ());
            codec.SetInput(input);
            codec.SetOutput (output);
            switch (mTransferEncoding)
            {
            case TransferEncodingBase64:
                {
                    codec.SetMode(1);
                    codec.Decode();
                    // The return skips the plain copy loop below, which would otherwise append the
                    // still-encoded bytes after the decoded ones.
                    return;
                    }
            default:
                {
                    break;
                    }
            }
            Byte[] buffer = new Byte[4096];
            while (true)
            {
                int read = input.Read(buffer);
                if ((read > 0) == false)
                {
                    break;
                }
                output.Write (buffer, 0, read);
            }


        }
        /// <summary>
        /// Reverses Decode: the body in content storage is rewritten into a cleared processed
        /// storage, Base64-encoded when the transfer encoding is base64 and copied as-is otherwise.
        /// Content storage must already exist, through Write or GetContentStorage, because it is
        /// used here without a null check.
        /// </summary>
        public void Encode ()
        {
            mContentStorage.Rewind ();
            DataStream input = mContentStorage.GetInputStream ();
            DataStream output = GetProcessedStorage ().GetOutputStream ();
            mProcessedStorage.Clear ();
            Base64Codec codec = new Base64Codec(null, new object ());
            codec.SetInput(input);
            codec.SetOutput(output);
            switch (mTransferEncoding)
            {
            case TransferEncodingBase64:
                {
                    codec.SetMode(1);
                    codec.Encode();
                    return;
                    }
            default:
                {
                break;
                    }
            }
            Byte[] buffer = new Byte[4096];
            while (true)
            {
                int read = input.Read(buffer);
                if ((read > 0) == false)
                {
                    break;
                }
                output.Write (buffer, 0, read);
            }

        }
        /// <summary>
        /// Leaves any existing disposition untouched unless a name or filename is set. With both
        /// set and quoting on, the result is attachment; name="a"; filename="b.xml", with name
        /// always placed before filename.
        /// </summary>
        private void BuildDisposition ()
        {
            if (mName.GetLength () <= 0 && mFileName.GetLength () <= 0)
            {
                return;
            }
            mDisposition.SetText ("attachment");
           
                if (mName.GetLength () > 0)
                {
                    if (mQuoteParameters)
                    {
                        mDisposition.AppendText ("; name=\"" + mName.GetText () + "\"");
                    }
                    else
                    {
                        mDisposition.AppendText ("; name=" + mName.GetText ());
                    }
                }
            
            
                if (mFileName.GetLength () > 0)
                {
                    if (mQuoteParameters)
                    {
                        mDisposition.AppendText ("; filename=\"" + mFileName.GetText () + "\"");
                    }
                    else
                    {
                        mDisposition.AppendText ("; filename=" + mFileName.GetText ());
                    }
                }
        }
    
        /// <summary>
        /// The header block is built once and cached until SetContentType clears it. It ends with
        /// Content-Transfer-Encoding (base64 or binary) and then two line breaks: one ends the last
        /// header line and the other forms the blank line that separates the headers from the body.
        /// </summary>
        private void BuildHeaders ()
        {
            if (mHeaderBytes.GetLength () != 0) 
                return;
            BuildDisposition ();
            WriteHeaders (mHeaderBytes);
            mHeaderBytes.Append(Utility.GetBytes ("Content-Transfer-Encoding: "));
            switch (mTransferEncoding)
            {
            case TransferEncodingBase64:
                {
                    mHeaderBytes.Append(Utility.GetBytes ("base64"));
                    break;
                    }
            default:
                {
                    mHeaderBytes.Append(Utility.GetBytes ("binary"));
                    break;
                    }
            }
            mHeaderBytes.Append (LineBreak.Bytes);
            mHeaderBytes.Append (LineBreak.Bytes);
        }
        /// <summary>
        /// Creates content storage on first use. With decode set, an empty storage is filled by
        /// Decode; with it clear, the storage is returned as it is, which Write relies on.
        /// </summary>
        private TempStorage GetContentStorage (
            Boolean decode)
        {
            if ((mContentStorage == null))
            {
                mContentStorage = new TempStorage (mTempPath.GetText (), "");
            }
            if ((decode && mContentStorage.IsEmpty ()))
            {
                Decode ();
            }
            return mContentStorage;
        }
        /// <summary>
        /// Decrypts the bytes in processed storage. For the complete encryption type the plaintext
        /// is itself a MIME part, so its headers are parsed back into this attachment and only its
        /// body becomes processed storage. Failures while decrypting or parsing are raised as
        /// SecureMessageException, and the temporary decrypted storage is released on those paths.
        /// </summary>
        public void Decrypt (DecryptionKey key,
            String algorithm,
            ByteString context)
        {
            if ((mRawStorage != null))
            {
                mRawStorage.Release ();
            }
            // The encrypted bytes move into raw storage and the decrypted ones become processed
            // storage, which Decode reads; any earlier raw storage is released first so its temporary
            // file is not left behind.
            mRawStorage = mProcessedStorage;
            mRawStorage.Rewind ();
            TempStorage decrypted = new TempStorage (mTempPath.GetText (), "");
            try
            {
                SecurityHelper.Decrypt (
                    mRawStorage.GetInputStream (),
                    decrypted.GetOutputStream () ,
                    algorithm,
                    key);
            }
            catch (Exception ex)
            {
                decrypted.Release ();
                throw new SecureMessageException (
                    ex);
            }
            if (mEncryptionType.Matches ("http://docs.oasis-open.org/wss/oasis-wss-SwAProfile-1.1#Attachment-Complete"))
            {
                decrypted.Rewind ();
                try
                {
                    // Headers are read without unfolding and with the same line terminator this
                    // class writes, so the header bytes stay as they were written.
                    HeaderReader reader = new HeaderReader (
                        decrypted.GetInputStream (),
                        LineBreak.Text);
                    reader.SetUnfold (
                        false);
                    reader.SetLineTerminator (
                        LineBreak.Text);
                    Byte[] headerBytes = reader.ReadHeaders ();
                    HeaderCollection headers = new HeaderCollection (false);
                    if (headerBytes == null || !SecurityHelper.ParseHeaders (
                        this,
                        headerBytes,
                        headers))
                    {
                        throw new SecureMessageException (1224, "Cannot parse the decrypted attachment heaaders.");
                    }
                    try
                    {
                        // MimeParser writes the body into content storage, so a fresh storage is
                        // swapped in for the parse and then moved to processed storage. The
                        // earlier content storage is restored afterwards, and if parsing throws it
                        // is not restored.
                        TempStorage savedStorage = mContentStorage;
                        mContentStorage = new TempStorage (mTempPath.GetText (), "");
                        MimeParser.Parse (
                            this,
                            reader,
                            context);
                        mProcessedStorage = mContentStorage;
                        mContentStorage = savedStorage;
                    }
                    catch (System.IO.IOException)
                    {
                        throw new SecureMessageException (1224,
                            "Cannot parse the decrypted attachment content.");
                    }
                }
                finally
                {
                    decrypted.Release ();
                }
            }
            else
            {
                // For the content-only type the plaintext is already the body, so it becomes
                // processed storage directly and is not released here.
                mProcessedStorage = decrypted;
            }
        }
        public void SetDetached (Boolean
            detached)
        {
            mDetached = detached;
        }
        public DataStream GetSourceStream ()
        {
            
            DataStream sourceStream = mSourceStream;
            return sourceStream;
        }
        
        public void WriteProcessed (MemoryBuffer
            buffer)
        {
            GetProcessedStorage ().Write (buffer);
        }
        /// <summary>
        /// After a close attempt the reference is cleared, so repeated calls do nothing. An
        /// IOException raised by Close is ignored so that cleanup in ReleaseResources can go on.
        /// </summary>
        public void CloseSourceStream ()
        {
            if (!mOwnsSourceStream)
            {
                return;
            }
            if (mSourceStream != null)
            {
                try
                {
                    mSourceStream.Close ();
                }
                catch (System.IO.IOException)
                {
                }
                mSourceStream = null;
            }
        }
        public override String ToString ()
        {
            String text = mContentId.GetText () + ":" + mContentType.GetText ();
            return text;
        }

        /// <summary>
        /// Releases each of the three storages that exists and closes the source stream if this
        /// attachment owns it. Storages are not set to null here, so the attachment should not be
        /// used for content after this call.
        /// </summary>
        public void ReleaseResources ()
        {
            if (mProcessedStorage != null)
            {
                mProcessedStorage.Release ();
            }
            if (mRawStorage != null)
            {
                mRawStorage.Release ();
            }
            if (mContentStorage != null)
            {
                mContentStorage.Release ();
            }
            CloseSourceStream ();
        }
        public void GetName (
             ByteString name)
        {
            
            name.Assign (mName);
        }
        public void GetFileName (
             ByteString fileName)
        {
            
            fileName.Assign (mFileName);
        }
        /// <summary>
        /// Requires an exact match, ignoring case, with text/xml or application/xml.
        /// GetSignedContent uses it to decide on canonicalization.
        /// </summary>
        public static Boolean IsXmlContentType (
             String contentType)
        {
            return Utility.EqualsIgnoreCase (contentType, "text/xml") || Utility.EqualsIgnoreCase (contentType, "application/xml");
        }
    }
}
