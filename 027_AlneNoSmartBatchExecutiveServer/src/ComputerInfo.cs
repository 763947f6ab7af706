/*
 * Plain data record for one computer: application and computer names, its RAServerData, status
 * with text, and current and maximum operation counts.
 */
using System;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.ExecutiveServer {
internal class ComputerInfo {
    internal String AppName;
    internal String name;
    internal RAServerData raServerData;
    internal bool last;
    internal int count;
    internal ComputerStatus status;
    internal String statusText;
    internal int maxOperations;
    internal int currentOperations;
    public ComputerInfo() {}
}
}
