/*
 * Records HTTP request and response text into a stub file, or replays a recorded exchange from it.
 * Record appends a header line holding RequestLines, ResponseLines and NextData ranges, followed
 * by the texts themselves. Replay reads the header at the static workingLine and pulls out the
 * listed lines. It then checks the caller's request as XML against the recorded one and keeps the
 * recorded response for GetResponse, so Replay must run before GetResponse. The line cursor and
 * file name are static and shared by all instances, so successive replays against one file step
 * through its exchanges in order, and naming a different file restarts at the first header.
 */
using System;
using System.Xml.Schema;
using System.Xml.XPath;

namespace rqo240H {
    /**
     * Traffic Stubbing Object
     */
    internal class TrafficStub {
        /// <summary>
        /// Zero-based index of the header line the next Replay reads; being static, it carries over
        /// between instances that use the same file.
        /// </summary>
        private static int workingLine = 0;
        /// <summary>
        /// Path last used by any instance; when a new instance names a different file, workingLine
        /// is reset to 0.
        /// </summary>
        private static string currentFile = "";
        private string filePath;
        private readonly string lineOptions;
        private readonly bool hasFile;
        private bool record;
        /// <summary>
        /// Lines of the stub file as split during Replay; the Collect methods index into it with
        /// the parsed one-based ranges.
        /// </summary>
        private string[] fileLines;
        private readonly OperationContext config;
        private string responseData = "";
        private readonly string newLine = "\n";
        /// <summary>
        /// One-based inclusive line ranges parsed from the header; -1 means the range was absent,
        /// and a recorded "-1,-1" also leaves them at -1.
        /// </summary>
        private int requestStart = -1;
        private int requestEnd = -1;
        private int responseStart = -1;
        private int responseEnd = -1;

        public TrafficStub(OperationContext settings) {
            config = settings;

            // A non-empty first input selects replay mode against that path.
            filePath = settings.GetInput("");
            lineOptions = settings.GetInput("");

            hasFile = !TextHelper.IsEmpty(filePath);

            if (hasFile == false) {
                // Without a replay path, a second input supplies the path to record into;
                // recording is switched on when either that path or the line options are
                // non-empty.
                filePath = settings.GetInput("");

                if (!(TextHelper.IsEmpty(filePath) && TextHelper.IsEmpty(lineOptions))) {
                    record = true;
                }
            }

            // The comparison ignores case, so paths that differ only in case keep the current
            // cursor.
            if (TextHelper.EqualsIgnoreCase(currentFile, filePath) == false) {
                currentFile = filePath;
                workingLine = 0;
            }
        }

        /*
         * Writes the request and response data to the stubbing file
         * together with the line ranges they occupy.
         */
        public void Record(string request, string response) {
            // The header and the texts are built in separate buffers and the header is written
            // first. Numbering starts at the next free line from GetNextLineNumber, each text
            // starts two lines after the previous position, and NextData points three lines past
            // the last text line. For an empty file with a three-line request and a two-line
            // response this gives firstLine 1, RequestLines=3,5, ResponseLines=7,8 and
            // NextData=11.
            TextAppender header = new TextAppender();
            TextAppender body = new TextAppender();

            int lineCount;
            int firstLine = GetNextLineNumber();
            int lastLine = firstLine;

            bool wantRequest = false;
            bool wantResponse = false;

            // Only the option names requestlines and responselines, matched without regard to
            // case, are acted on; any other entry in the comma list is ignored.
            string[] options = TextHelper.Split(lineOptions, ",");

            foreach (var option in options) {
                if (TextHelper.EqualsIgnoreCase(option, "requestlines")) {
                    wantRequest = true;
                } else if (TextHelper.EqualsIgnoreCase(option, "responselines")) {
                    wantResponse = true;
                }
            }

            if (header.Length() > 0) {
                header.Append(" | ");
            }

            // A text that was asked for but is empty is recorded as -1,-1, which Replay treats as
            // absent.
            if (wantRequest && TextHelper.IsEmpty(request) == false) {
                firstLine += 2;
                lineCount = TextHelper.Split(request, newLine).Length;
                lastLine = firstLine + lineCount - 1;
                header.Append("RequestLines=").Append(firstLine).Append(",").Append(lastLine);
                body.Append(TextHelper.StubFileText(request)).Append(newLine).Append(newLine);
            } else {
                header.Append("RequestLines=-1,-1");
            }

            if (wantResponse && TextHelper.IsEmpty(response) == false) {
                // The response starts two lines after the request's last line, or two lines after
                // the GetNextLineNumber value when no request range was written.
                firstLine = lastLine + 2;
                lineCount = TextHelper.Split(response, newLine).Length;
                lastLine = firstLine + lineCount - 1;
                header.Append(" | ").Append("ResponseLines=").Append(firstLine).Append(",").Append(lastLine);
                body.Append(TextHelper.StubFileText(response)).Append(newLine).Append(newLine);
            } else {
                header.Append(" | ").Append("ResponseLines=-1,-1");
            }
            // When neither range is written, lastLine still holds the GetNextLineNumber value, so
            // NextData is that value plus three.
            header.Append(" | ").Append("NextData=").Append(lastLine + 3).Append(newLine);

            // The header and the body go through two separate calls with identical arguments,
            // header first.
            TextFiles.Write(config, header.ToString(), filePath, 2, true);
            TextFiles.Write(config, body.ToString(), filePath, 2, true);
        }

        /**
         * 
        * Reads the file and if it exists, uers it; then verifies the
        * requestdata passed is valid against the contents of the file.
        * 
        * Throws an exception when HTTP Comparison Failed
        */

        public void Replay(string request) {
            // Replay reads the file and splits it into lines. It then parses the header at
            // workingLine, which also advances the cursor, and collects the ranges. Only the
            // request is compared; the response lines are stored for GetResponse.
            string data = ReadStubFile();

            fileLines = TextHelper.SplitLines(data, false, newLine, false);

            string expected = null;

            try {
                // Any failure while reading or parsing the header is rethrown as an
                // OperationException titled "Validate HTTP Request" that carries the original
                // message.
                ParseLineRanges(ReadLineInfo(fileLines));
            } catch (Exception ex) {

                throw new OperationException("Validate HTTP Request", ex.Message);
            }

            if (HasRequestLines()) {
                expected = CollectRequestLines();
            }

            if (HasResponseLines()) {
                responseData = CollectResponseLines();
            }

            // When the header has no request range, nothing is compared, so any request passes.
            if (TextHelper.IsEmpty(expected) == false) {
                CompareXml(expected, request);
            }
        }

        /**
         * 
        * Compares two xml strings to determine difference
        * Throws an exception if they are not the same
        */

        private void CompareXml(string expected, string actual) {
            // When an expected body exists, an empty actual request fails at once. Otherwise both
            // documents are loaded, both readers start at the same position, and the elements are
            // compared non-strictly and in order.
            if (TextHelper.IsEmpty(actual)) {
                throw new OperationFailedException("Component failed to submit postdata when postdata was expected.");
            }
            var actualXml = new PathXmlReader();
            var expectedXml = new PathXmlReader();

            actualXml.Config("ResolveXPathOnSet=false");
            expectedXml.Config("ResolveXPathOnSet=false");

            actualXml.Load(actual);
            expectedXml.Load(expected);

            actualXml.MoveTo("/[1]");
            expectedXml.MoveTo("/[1]");
            try {
                CompareElements(actualXml, expectedXml, false, false);
            } catch (OperationException ex) {
                // Comparison errors become an OperationException with code "400"; its message
                // appends requestStart and responseStart as the line span.
                throw new OperationException("400", TextHelper.ErrorMessage(ex) + " Lines: " + requestStart + "-" + responseStart + ".");
            }
        }

        /// <summary>
        /// Returns the trimmed '|'-separated fields of the header at workingLine, after moving the
        /// cursor to that header's NextData target. NextData is one-based, so it is decremented to
        /// an index: NextData=11 sets workingLine to 10. A value that parses to 0 or fails to parse
        /// leaves workingLine at 0, since ToInt defaults to 0. Without a NextData field the cursor
        /// stays put, so the same header is read on the next call.
        /// </summary>
        private string[] ReadLineInfo(string[] lines) {
            if (workingLine >= lines.Length) {
                throw new OperationFailedException("The working line: " + workingLine + " is greater than file lines.");
            }

            string[] fields = TextHelper.TrimAll(TextHelper.Split(lines[workingLine], "|"));

            foreach (var field in fields) {
                if (TextHelper.StartsWith(field, "nextdata=", true)) {
                    workingLine = TextHelper.ToInt(TextHelper.Split(field, "=")[1], 0);
                    if (workingLine > 0)
                        --workingLine;

                    break;
                }
            }

            // Landing on an empty line after the last exchange wraps the cursor back to the first
            // header for the next replay.
            if (TextHelper.IsEmpty(lines[workingLine])) {
                workingLine = 0;
            }

            return fields;
        }

        /*
         * Determines which lines are request/response lines and stores
         * the line information so that they can be used later
         */
        private void ParseLineRanges(string[] fields) {
            // The offsets 13 and 14 are the lengths of the prefixes "requestlines=" and
            // "responselines=", which are matched ignoring case. A range is set only when a comma
            // appears after the first character; otherwise the previous values remain.
            foreach (var field in fields) {
                string text = field.Trim();

                string lower = text.ToLower();

                if (lower.StartsWith("requestlines=")) {
                    text = StringParts.From(text, 13);
                    if (text.IndexOf(",") > 0) {
                        requestStart = TextHelper.ToInt(StringParts.Between(text, 0, text.IndexOf(",")).Trim());
                        requestEnd = TextHelper.ToInt(StringParts.From(text, text.IndexOf(",") + 1).Trim());
                    }
                } else if (lower.StartsWith("responselines=")) {
                    text = StringParts.From(text, 14);
                    if (text.IndexOf(",") > 0) {
                        responseStart = TextHelper.ToInt(StringParts.Between(text, 0, text.IndexOf(",")).Trim());
                        responseEnd = TextHelper.ToInt(StringParts.From(text, text.IndexOf(",") + 1).Trim());
                    }
                }
            }
        }

        /*
         * Collects the file's requestdata
         */
        private string CollectRequestLines() {
            // Converts the one-based inclusive range to zero-based indices and joins the lines
            // with CRLF, including one after the last line; RequestLines=3,5 yields fileLines[2]
            // through fileLines[4]. The range must start at 1 or more, must not end before it
            // starts, and must not exceed the line count. Otherwise it throws, and that includes
            // the case where only one bound was parsed, since HasRequestLines accepts either
            // bound.
            TextAppender builder = new TextAppender();

            if (requestEnd > requestStart - 1 && requestStart - 1 > -1 && requestEnd <= fileLines.Length) {
                for (int i = requestStart - 1; i < requestEnd; i++) {
                    builder.Append(fileLines[i]);
                    builder.Append("\r\n");
                }
            }
            else {
                throw new OperationFailedException("There is a problem with the test. Please make sure the RequestLines are set properly.");
            }

            string result = builder.ToString();

            return result;
        }

        /*
        * Collects the file's responsedata
        */
        private string CollectResponseLines() {
            // Follows the same range rules as the request lines; the result becomes what
            // GetResponse returns.
            TextAppender builder = new TextAppender();

            if (responseEnd > responseStart - 1 && responseStart - 1 > -1 && responseEnd <= fileLines.Length) {
                for (int i = responseStart - 1; i < responseEnd; i++) {
                    builder.Append(fileLines[i]);
                    builder.Append("\r\n");
                }
            }
            else {
                throw new OperationFailedException("There is a problem with the test. Please make sure the ResponseLines are set properly.");
            }

            string result = builder.ToString();

            return result;
        }

        /*
         * Returns the data for the stubbing file
         */
        private string ReadStubFile() {
            // The file is read as UTF-8 when the lTS condition on filePath holds. Otherwise replay
            // mode throws a not-found message and record mode gets null, which GetNextLineNumber
            // treats as an empty file.
            string data = null;

            if (new lTS(filePath).T()) {
                data = TextFiles.Read(config, filePath, 2, "utf-8");
            } else if (hasFile) {
                throw new OperationFailedException(filePath + " (The system cannot find the file specified)");
            }

            return data;
        }

        /// <summary>
        /// Returns 1 for a missing or empty file; otherwise it returns the number of
        /// newline-separated parts plus three, so ten parts give 13.
        /// </summary>
        private int GetNextLineNumber() {
            string data = ReadStubFile();

            return TextHelper.IsEmpty(data)
                ? 1
                : TextHelper.Split(data, newLine).Length + 3;
        }

        /**
         * returns true if there are request lines from the file to return
         */
        protected internal bool HasRequestLines() {
            // True when either bound was parsed; CollectRequestLines then validates both bounds.
            return requestStart > -1 || requestEnd > -1;
        }

        /**
         * returns true if there are response lines from the file to return
         */
        protected internal bool HasResponseLines() {
            return responseStart > -1 || responseEnd > -1;
        }

        /// <summary>
        /// Compares the current elements and, recursively, their subtrees. Non-strict mode compares
        /// element names and prefixes ignoring case, while child and attribute counts must always
        /// match exactly. CompareXml calls it only with strict and unordered both false.
        /// </summary>
        private void CompareElements(PathXmlReader actual, PathXmlReader expected, bool strict, bool unordered) {
            if ((strict == false && !expected.ElementName().ToLower().Equals(actual.ElementName().ToLower())) ||
                (strict && !expected.ElementName().Equals(actual.ElementName()))) {
                throw new OperationFailedException("Element names do not match. Expected " + expected.ElementName() + " but found " + actual.ElementName());
            }

            if ((strict == false && !expected.Prefix().ToLower().Equals(actual.Prefix().ToLower())) ||
                (strict && !expected.Prefix().Equals(actual.Prefix()))) {
               throw new OperationFailedException("Prefixes do not match. For element " + expected.ElementName() + " expected prefix " + expected.Prefix() + " but found " + actual.Prefix());
            }

            if (expected.ChildCount() != actual.ChildCount()) {
                throw new OperationFailedException("Children count does not match for element " + expected.ElementName() + ".");
            }

            if (expected.AttributeCount() != actual.AttributeCount()) {
                throw new OperationFailedException("Attribute count does not match for element " + expected.ElementName() + ".");
            }

            // Each expected attribute is looked up in actual by name and prefix, ignoring case,
            // and the values are then compared exactly, case included. For newMessageSetID the
            // expected value is copied as the found value, so that attribute's value never causes
            // a failure.
            for (var i = 0; i < expected.AttributeCount(); i++) {
                string name = expected.AttributeName(i);
                string prefix = expected.AttributePrefix(i);
                string value = expected.AttributeValue(i);

                string foundName = null;
                string foundPrefix = null;
                string foundValue = null;

                for (int k = 0; k < actual.AttributeCount(); k++) {
                    if (TextHelper.EqualsIgnoreCase(name, actual.AttributeName(k)) && TextHelper.EqualsIgnoreCase(prefix, actual.AttributePrefix(k))) {
                        foundName = actual.AttributeName(k);
                        foundPrefix = actual.AttributePrefix(k);
                        foundValue = TextHelper.EqualsIgnoreCase(name, "newMessageSetID") ? value : actual.AttributeValue(k);

                        break;
                    }
                }

                if (foundName == null) {
                    throw new OperationFailedException("Provider missing attribute [" + name + "] for element [" + expected.ElementName() + "]");
                }

                if (strict && !name.Equals(foundName)) {

                    throw new OperationFailedException("Attributes do not match for element " + expected.ElementName() + ". Expected attribute named " + expected.AttributeName(i) + " but instead found " + actual.AttributeName(i) + ".");
                }

                if ((strict && !prefix.Equals(foundPrefix)) ||
                    (strict == false && !TextHelper.EqualsIgnoreCase(prefix, foundPrefix))) {

                    throw new OperationFailedException("Attribute prefixes do not match for element " + expected.ElementName() + " attribute " + expected.AttributeName(i) + ". Expected prefix " + expected.AttributePrefix(i) + " but instead found " + actual.AttributePrefix(i) + ".");
                }


                if (!value.Equals(foundValue)) {

                    throw new OperationFailedException("Attribute values do not match for element " + expected.ElementName() + " attribute " + expected.AttributeName(i) + ". Expected value " + expected.AttributeValue(i) + " but instead found " + actual.AttributeValue(i) + ".");
                }
            }

            // An expected text of "*" accepts any actual text; otherwise the two texts must be
            // exactly equal.
            if (!expected.Text().Equals("*") && !expected.Text().Equals(actual.Text())) {

                throw new OperationFailedException("Element values do not match. Expected element " + expected.ElementName() + " to have value " + expected.Text() + ", but instead found " + actual.Text() + ".");
            }

            // Each child i is compared by moving both readers to their i-th child and recursing.
            // Both readers are then restored to the parent paths, so the next iteration starts
            // from the same place.
            for (var i = 0; i < expected.ChildCount(); i++) {
                string expectedPath = expected.CurrentPath();
                string actualPath = actual.CurrentPath();
                expected.MoveTo(expectedPath + "/[" + (i + 1) + "]");
                // The actual child count is read before moving, because after MoveTo it would
                // describe the child instead of the parent.
                int actualCount = actual.ChildCount();
                actual.MoveTo(actualPath + "/[" + (i + 1) + "]");
                // In unordered mode a name mismatch triggers a search of actual's children for the
                // first one with the same name, so repeated names always match that first child.
                if (unordered && !TextHelper.EqualsIgnoreCase(actual.ElementName(), expected.ElementName())) {
                    bool found = false;
                    for (var k = 0; k < actualCount; k++) {
                        actual.MoveTo(actualPath + "/[" + (k + 1) + "]");
                        if (TextHelper.EqualsIgnoreCase(actual.ElementName(), expected.ElementName())) {
                            found = true;
                            break;
                        }

                    }

                    if (!found) {
                        throw new OperationFailedException("Element name not found in submitted xml. Expected " + expected.ElementName() + " but could not find it.");
                    }

                }

                CompareElements(actual, expected, strict, unordered);
                expected.MoveTo(expectedPath);
                actual.MoveTo(actualPath);


            }

        }

        /// <summary>
        /// True exactly when the constructor found a replay path.
        /// </summary>
        public bool IsReplaying() {
            return hasFile;
        }

        public bool IsRecording() {
            return record;
        }

        /// <summary>
        /// Stays empty until a Replay finds response lines.
        /// </summary>
        public string GetResponse() {
            return responseData;
        }
    }
}
