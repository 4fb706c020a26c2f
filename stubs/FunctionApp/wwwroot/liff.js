// Stand-in for LINE's LIFF SDK (global `liff`) for local runs: the local host serves this file in place
// of https://static.line-scdn.net/liff/edge/2/sdk.js. The user name comes from prompt() and is kept in
// localStorage. `?inClient=1` (remembered; `?inClient=0` clears it) acts as inside the chat client.
// Token format agreed with the backend stand-in: accessToken = "standin-" + hex of the UTF-8 user name,
// userId = "U" + the same hex, displayName = the name.
(function () {
    const USER = 'liff.user', IN_CLIENT = 'liff.inClient', SENT = 'liff.sentMessages';
    const q = new URLSearchParams(location.search).get('inClient');
    if (q === '1') localStorage.setItem(IN_CLIENT, '1');
    if (q === '0') localStorage.removeItem(IN_CLIENT);

    const name = () => localStorage.getItem(USER);
    const hex = s => Array.from(new TextEncoder().encode(s), b => b.toString(16).padStart(2, '0')).join('');
    const inClient = () => localStorage.getItem(IN_CLIENT) === '1';
    const userId = () => name() === null ? null : 'U' + hex(name());

    window.liff = {
        init: async ({ liffId } = {}) => { },
        isLoggedIn: () => name() !== null,
        isInClient: inClient,
        getContext: () => ({ type: inClient() ? 'utou' : 'external', userId: userId() }),
        getProfile: async () => ({ userId: userId(), displayName: name(), pictureUrl: '', statusMessage: '' }),
        getAccessToken: () => name() === null ? null : 'standin-' + hex(name()),
        login: ({ redirectUri } = {}) => {
            if (name() !== null) return;
            const n = prompt('user name');
            if (!n) return;
            localStorage.setItem(USER, n);
            location.href = redirectUri || location.href;
        },
        logout: () => localStorage.removeItem(USER),
        scanCodeV2: async () => ({ value: prompt('scanned text') }),
        closeWindow: () => { window.liffClosed = true; console.log('liff.closeWindow'); },
        sendMessages: async messages => {
            if (!inClient()) throw new Error('sendMessages is only available in the LINE client');
            const sent = JSON.parse(localStorage.getItem(SENT) || '[]');
            for (const m of messages) { sent.push(m.text); console.log('liff.sendMessages: ' + m.text); }
            localStorage.setItem(SENT, JSON.stringify(sent));
        },
    };
})();
