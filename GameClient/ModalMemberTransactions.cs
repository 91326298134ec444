/*
 * Shows one alliance member's transaction history, newest first, as text lines copied from a
 * hidden template. Show stores the member's account id statically before Display, and Awake reads
 * it. If the alliance has no such member the menu closes at once without becoming the active
 * instance; otherwise it fills in the name and adds one line per matching log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class ModalMemberTransactions : UI_Menu
{
    public GameObject LogTemplate;
    public LocalizedText Name;

    static int TargetAccountId = 0;

    public static ModalMemberTransactions ActiveInstance;

    public static void Show( int targetAccount )
    {
        // Stored even when an instance is already open, but that instance built its lines in Awake
        // and does not read the id again.
        TargetAccountId = targetAccount;
        if ( null != ActiveInstance )
            return;

        Display("ModalMemberTransactions");
    }

    public static void Hide()
    {
        if ( null == ActiveInstance )
            return;

        ActiveInstance.Close();
    }

    protected override void Awake()
    {
        base.Awake();

        if ( !Account.Alliance.Members.ContainsKey(TargetAccountId) )
        {
            Close();
            return;
        }

        ActiveInstance = this;
        LogTemplate.SetActive(false);

        AllianceMemberData memberData = Account.Alliance.Members[TargetAccountId];
        Name.SetText(memberData.Name, memberData.NameLanguageId);

        List<AllianceMemberTransactionModel> allianceMemberLogs = Account.Alliance.TransactionLog.Where( l => l.AccountId == TargetAccountId ).ToList();
        // Comparing y to x sorts by descending timestamp, so the newest entry is listed first.
        allianceMemberLogs.Sort((x,y) => y.Timestamp.CompareTo(x.Timestamp) );
        // Each line reads as date, then currency icon with amount, then the localized transaction
        // type.
        foreach ( AllianceMemberTransactionModel log in allianceMemberLogs )
            CreateTransactionLog( string.Format("{0}: {1}{2} {3}",  log.Timestamp.AutoConvertTimeToDate(), DisplayUtils.GetCurrencyIcon(log.Currency), log.Amount, Localization.GetString(log.TransactionType) )  );
    }

    Transform CreateTransactionLog( string log )
    {
        var newLine = Instantiate(LogTemplate);
        newLine.SetActive(true);

        Transform _tx = newLine.transform;
        Transform _template = LogTemplate.transform;

        _tx.SetParent(_template.parent);
        _tx.localPosition = _template.localPosition;
        _tx.localScale = _template.localScale;

        newLine.GetComponent<LocalizedText>().SetText(log);
        return _tx;
    }

    public void OnCloseTapped()
    {
        Close();
    }
}
