/*
 * Snapshot of a quest for serialization: copies its name and id and wraps each milestone in a
 * MilestoneSerializer, keeping the same order.
 */
using System;

[Serializable]
public class QuestSerializer
{
    public string name;
    public int id;
    public MilestoneSerializer[] milestones;

    public QuestSerializer(Quest quest)
    {
        this.name = quest.name;
        this.id = quest.id;

        milestones = new MilestoneSerializer[quest.Milestones.Length];
        for (int i = 0; i < milestones.Length; i++)
        {
            milestones[i] = new MilestoneSerializer(quest.milestones[i]);
        }
    }
}
