/*
 * Flashes telegraph flags on a list of nodes. Telegraph sets a node's flag, and StopTelegraph
 * clears it 0.1 s later. StopTelegraph then resets the node's "stay" animator bool 1.5 s after
 * that. With onCreateTelegraph set, each enable telegraphs node thisTelegraph after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Telegrapher : MonoBehaviour
{
    public List<AvailableNodes> nodes;
    public bool onCreateTelegraph;
    public int thisTelegraph;
    private void OnEnable()
    {
        if (onCreateTelegraph) { StartCoroutine(StartingTelegraph()); }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void Telegraph(int node)
    {
        // The index must be within nodes, or the List indexer throws.
        nodes[node].telegraph = true;
        StartCoroutine(StopTelegraph(node));
    }
    private void TelegraphStayStay(int node)
    {
        nodes[node].telegraph = true;
        nodes[node].animTG.SetBool("stay", true);
        StartCoroutine(StopTelegraph(node));
    }

    private IEnumerator StartingTelegraph()
    {
        yield return new WaitForSeconds(1);
        Telegraph(thisTelegraph);
    }

    private IEnumerator StopTelegraph(int node)
    {

        yield return new WaitForSeconds(.1f);
        nodes[node].telegraph = false;
        yield return new WaitForSeconds(1.5f);
        nodes[node].animTG.SetBool("stay", false);
    }
}
