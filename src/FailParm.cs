/*
 * Holds a single failure message string, which can be set through the constructor.
 */
using UnityEngine;

public class FailParm {

    // 失败信息，通常是对方的名称
    public string info;

    public FailParm() {
    }

    public FailParm(string info) {
        this.info = info;
    }
}
