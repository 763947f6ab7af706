/*
 * Plain data record for a named computer group, with a selection index starting at -1.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.ExecutiveServer {
internal class ComputerGroup {
    internal String appName;
    internal String name;
    internal ArrayList computerInfo = new ArrayList();
    internal int lastSelection = -1;
    public ComputerGroup() {}
}
}
