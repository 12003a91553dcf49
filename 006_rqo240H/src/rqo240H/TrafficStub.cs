using System;
using System.Xml.Schema;
using System.Xml.XPath;

namespace rqo240H {
    /**
     * Traffic Stubbing Object
     */
    internal class TrafficStub {
        private static int workingLine = 0;
        private static string currentFile = "";
        private string filePath;
        private readonly string lineOptions;
        private readonly bool hasFile;
        private bool record;
        private string[] fileLines;
        private readonly OperationContext config;
        private string responseData = "";
        private readonly string newLine = "\n";
        private int requestStart = -1;
        private int requestEnd = -1;
        private int responseStart = -1;
        private int responseEnd = -1;

        public TrafficStub(OperationContext settings) {
            config = settings;

            filePath = settings.GetInput("");
            lineOptions = settings.GetInput("");

            hasFile = !TextHelper.IsEmpty(filePath);

            if (hasFile == false) {
                filePath = settings.GetInput("");

                if (!(TextHelper.IsEmpty(filePath) && TextHelper.IsEmpty(lineOptions))) {
                    record = true;
                }
            }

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
            TextAppender header = new TextAppender();
            TextAppender body = new TextAppender();

            int lineCount;
            int lastLine = 1;
            int firstLine = GetNextLineNumber();

            bool wantRequest = false;
            bool wantResponse = false;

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
                firstLine = lastLine + 2;
                lineCount = TextHelper.Split(response, newLine).Length;
                lastLine = firstLine + lineCount - 1;
                header.Append(" | ").Append("ResponseLines=").Append(firstLine).Append(",").Append(lastLine);
                body.Append(TextHelper.StubFileText(response)).Append(newLine).Append(newLine);
            } else {
                header.Append(" | ").Append("ResponseLines=-1,-1");
            }
            header.Append(" | ").Append("NextData=").Append(lastLine + 3).Append(newLine);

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
            string data = ReadStubFile();

            fileLines = TextHelper.SplitLines(data, false, newLine, false);

            string expected = null;

            try {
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

            if (TextHelper.IsEmpty(expected) == false && TextHelper.IsEmpty(request) == false) {
                CompareXml(expected, request);
            }
        }

        /**
         * 
        * Compares two xml strings to determine difference
        * Throws an exception if they are not the same
        */

        private void CompareXml(string expected, string actual) {
            if (actual == null) {
                throw new OperationFailedException("Component failed to submit postdata when postdata was expected.");
            }
            var actualXml = new Tul();
            var expectedXml = new Tul();

            actualXml.WG("ResolveXPathOnSet=false");
            expectedXml.WG("ResolveXPathOnSet=false");

            actualXml.WT(actual);
            expectedXml.WT(expected);

            actualXml.K("/[1]");
            expectedXml.K("/[1]");
            try {
                CompareElements(actualXml, expectedXml, false, false);
            } catch (OperationException ex) {
                throw new OperationException("400", TextHelper.ErrorMessage(ex) + " Lines: " + requestStart + "-" + responseStart + ".");
            }
        }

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
            string data = null;

            if (new lTS(filePath).T()) {
                data = TextFiles.Read(config, filePath, 2, "utf-8");
            } else if (hasFile) {
                throw new OperationFailedException(filePath + " (The system cannot find the file specified)");
            }

            return data;
        }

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
            return requestStart > -1 || requestEnd > -1;
        }

        /**
         * returns true if there are response lines from the file to return
         */
        protected internal bool HasResponseLines() {
            return responseStart > -1 || responseEnd > -1;
        }

        private void CompareElements(Tul actual, Tul expected, bool strict, bool unordered) {
            if ((strict == false && !expected.D().ToLower().Equals(actual.D().ToLower())) ||
                (strict && !expected.D().Equals(actual.D()))) {
                throw new OperationFailedException("Element names do not match. Expected " + expected.D() + " but found " + actual.D());
            }

            if ((strict == false && !expected.u().ToLower().Equals(actual.u().ToLower())) ||
                (strict && !expected.u().Equals(actual.u()))) {
               throw new OperationFailedException("Prefixes do not match. For element " + expected.D() + " expected prefix " + expected.u() + " but found " + actual.u());
            }

            if (expected.s() != actual.s()) {
                throw new OperationFailedException("Children count does not match for element " + expected.D() + ".");
            }

            if (expected.G() != actual.G()) {
                throw new OperationFailedException("Attribute count does not match for element " + expected.D() + ".");
            }

            for (var i = 0; i < expected.G(); i++) {
                string name = expected.i(i);
                string prefix = expected.y(i);
                string value = expected.x(i);

                string foundName = null;
                string foundPrefix = null;
                string foundValue = null;

                for (int k = 0; k < actual.G(); k++) {
                    if (TextHelper.EqualsIgnoreCase(name, actual.i(k)) && TextHelper.EqualsIgnoreCase(prefix, actual.y(k))) {
                        foundName = actual.i(k);
                        foundPrefix = actual.y(k);
                        foundValue = TextHelper.EqualsIgnoreCase(name, "newMessageSetID") ? value : actual.x(k);

                        break;
                    }
                }

                if (foundName == null) {
                    throw new OperationFailedException("Provider missing attribute [" + name + "] for element [" + expected.D() + "]");
                }

                if (strict && !name.Equals(foundName)) {

                    throw new OperationFailedException("Attributes do not match for element " + expected.D() + ". Expected attribute named " + expected.i(i) + " but instead found " + actual.i(i) + ".");
                }

                if ((strict && !prefix.Equals(foundPrefix)) ||
                    (strict == false && !TextHelper.EqualsIgnoreCase(prefix, foundPrefix))) {

                    throw new OperationFailedException("Attribute prefixes do not match for element " + expected.D() + " attribute " + expected.i(i) + ". Expected prefix " + expected.y(i) + " but instead found " + actual.y(i) + ".");
                }


                if (!value.Equals(foundValue)) {

                    throw new OperationFailedException("Attribute values do not match for element " + expected.D() + " attribute " + expected.i(i) + ". Expected value " + expected.x(i) + " but instead found " + actual.x(i) + ".");
                }
            }

            if (!expected.x().Equals("*") && !expected.x().Equals(actual.x())) {

                throw new OperationFailedException("Element values do not match. Expected element " + expected.D() + " to have value " + expected.x() + ", but instead found " + actual.x() + ".");
            }

            for (var i = 0; i < expected.s(); i++) {
                string expectedPath = expected.l();
                string actualPath = actual.l();
                expected.K(expectedPath + "/[" + (i + 1) + "]");
                int actualCount = actual.s();
                actual.K(actualPath + "/[" + (i + 1) + "]");
                if (unordered && !TextHelper.EqualsIgnoreCase(actual.D(), expected.D())) {
                    bool found = false;
                    for (var k = 0; k < actualCount; k++) {
                        actual.K(actualPath + "/[" + (k + 1) + "]");
                        if (TextHelper.EqualsIgnoreCase(actual.D(), expected.D())) {
                            found = true;
                            break;
                        }

                    }

                    if (!found) {
                        throw new OperationFailedException("Element name not found in submitted xml. Expected " + expected.D() + " but could not find it.");
                    }

                }

                CompareElements(actual, expected, strict, unordered);
                expected.K(expectedPath);
                actual.K(actualPath);


            }

        }

        public bool IsReplaying() {
            return hasFile;
        }

        public bool IsRecording() {
            return record;
        }

        public string GetResponse() {
            return responseData;
        }
    }
}
